// Stand-in for the LZMA SDK's C# coder (SevenZip.Compression.LZMA Encoder/Decoder); the coding is handed to SharpCompress's LzmaStream.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }

    public interface ICoder
    {
        void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress);
    }
}

namespace SevenZip.Compression.LZMA
{
    // Raw LZMA data without an end marker, with the SDK's default settings (4 MiB dictionary, 32 fast bytes,
    // lc=3 lp=0 pb=2); the 5 property bytes come from WriteCoderProperties, as in the SDK.
    public class Encoder : ICoder
    {
        private readonly LzmaEncoderProperties _properties = new LzmaEncoderProperties(false, 1 << 22, 32);

        public void WriteCoderProperties(Stream outStream)
        {
            using (var probe = new LzmaStream(_properties, false, new MemoryStream()))
            {
                byte[] props = probe.Properties;
                outStream.Write(props, 0, props.Length);
            }
        }

        // Encodes inSize bytes of inStream (to its end when inSize is -1); outSize is unused, as in the SDK.
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            var lzma = new LzmaStream(_properties, false, outStream);
            var buffer = new byte[1 << 16];
            long done = 0;
            while (inSize < 0 || done < inSize)
            {
                int want = inSize < 0 ? buffer.Length : (int)System.Math.Min(buffer.Length, inSize - done);
                int read = inStream.Read(buffer, 0, want);
                if (read <= 0) break;
                lzma.Write(buffer, 0, read);
                done += read;
                if (progress != null) progress.SetProgress(done, -1);
            }
            lzma.Dispose();   // flushes the encoder; leaves outStream open
        }
    }

    public class Decoder : ICoder
    {
        private byte[] _properties;

        public void SetDecoderProperties(byte[] properties)
        {
            if (properties.Length < 5) throw new System.ArgumentException("LZMA properties need 5 bytes");
            _properties = (byte[])properties.Clone();
        }

        // Decodes outSize bytes (up to the end marker when outSize is -1); inSize is not needed, as in the SDK.
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            var lzma = new LzmaStream(_properties, inStream, -1, outSize);
            var buffer = new byte[1 << 16];
            long done = 0;
            int read;
            while ((read = lzma.Read(buffer, 0, buffer.Length)) > 0)
            {
                outStream.Write(buffer, 0, read);
                done += read;
                if (progress != null) progress.SetProgress(-1, done);
            }
            if (outSize >= 0 && done != outSize) throw new InvalidDataException("LZMA data ended after " + done + " of " + outSize + " bytes");
        }
    }
}
