// Stand-in for the Unity engine: the PNG/JPEG writing behind Texture2D (part of stubs/UnityEngine).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    // Pixels are RGBA bytes, bottom row first (Unity's order); image files are written top row first.
    internal static class ImageCodec
    {
        internal static bool ReadSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = Be32(data, 16);
                height = Be32(data, 20);
                return width > 0 && height > 0;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int p = 2;
                while (p + 9 < data.Length)
                {
                    if (data[p] != 0xFF) { p++; continue; }
                    int m = data[p + 1];
                    if (m == 0xFF) { p++; continue; }
                    int len = (data[p + 2] << 8) | data[p + 3];
                    // SOF0..SOF15 carry the size, except DHT (C4), JPG (C8) and DAC (CC).
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        height = (data[p + 5] << 8) | data[p + 6];
                        width = (data[p + 7] << 8) | data[p + 8];
                        return width > 0 && height > 0;
                    }
                    p += 2 + len;
                }
            }
            return false;
        }

        static int Be32(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

        // ---- PNG: 8-bit RGB or RGBA, one zlib IDAT chunk.
        internal static byte[] EncodePng(int w, int h, byte[] rgba, bool alpha)
        {
            var file = new MemoryStream();
            file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            PutBe32(ihdr, 0, w);
            PutBe32(ihdr, 4, h);
            ihdr[8] = 8;
            ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(file, "IHDR", ihdr);
            int ch = alpha ? 4 : 3;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * ch];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                        for (int c = 0; c < ch; c++) row[1 + x * ch + c] = rgba[(y * w + x) * 4 + c];
                    z.Write(row);
                }
            }
            Chunk(file, "IDAT", raw.ToArray());
            Chunk(file, "IEND", new byte[0]);
            return file.ToArray();
        }

        static void PutBe32(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[4];
            PutBe32(head, 0, data.Length);
            s.Write(head);
            byte[] typeAndData = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
            data.CopyTo(typeAndData, 4);
            s.Write(typeAndData);
            PutBe32(head, 0, (int)Crc32(typeAndData));
            s.Write(head);
        }

        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        // ---- JPEG: baseline, YCbCr 4:4:4, one flat quantisation table, and simple fixed-length Huffman codes
        // (DC sizes 0..11 as 4-bit codes; the 162 AC symbols as 8-bit codes), all declared in the file.
        const int Quant = 4;
        static readonly int[] ZigZag = MakeZigZag();
        static readonly byte[] AcSymbols = MakeAcSymbols();
        static readonly double[] Cos = MakeCos();

        static double[] MakeCos()
        {
            var c = new double[64];   // c[x * 8 + u] = cos((2x + 1) u pi / 16)
            for (int x = 0; x < 8; x++)
                for (int u = 0; u < 8; u++) c[x * 8 + u] = Math.Cos((2 * x + 1) * u * Math.PI / 16);
            return c;
        }

        static int[] MakeZigZag()
        {
            var z = new int[64];
            int k = 0;
            for (int s = 0; s < 15; s++)
            {
                int lo = Math.Max(0, s - 7), hi = Math.Min(s, 7);
                if (s % 2 == 0) for (int r = hi; r >= lo; r--) z[k++] = r * 8 + (s - r);
                else for (int r = lo; r <= hi; r++) z[k++] = r * 8 + (s - r);
            }
            return z;
        }

        static byte[] MakeAcSymbols()
        {
            var s = new byte[162];
            s[0] = 0x00;   // end of block
            s[1] = 0xF0;   // run of 16 zeros
            int k = 2;
            for (int run = 0; run < 16; run++)
                for (int size = 1; size <= 10; size++) s[k++] = (byte)((run << 4) | size);
            return s;
        }

        /// <summary>
        /// Unlike Unity's Texture2D.EncodeToJPG, which takes a quality (75 by default), this writer
        /// has no quality setting. Every coefficient is divided by the one flat step Quant and no
        /// chroma subsampling is done, so output size and artefacts differ from Unity's for the
        /// same pixels.
        /// </summary>
        internal static byte[] EncodeJpg(int w, int h, byte[] rgba)
        {
            var o = new MemoryStream();
            o.Write(new byte[] { 0xFF, 0xD8 });
            o.Write(new byte[] { 0xFF, 0xE0, 0, 16, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            o.Write(new byte[] { 0xFF, 0xDB, 0, 67, 0 });
            for (int i = 0; i < 64; i++) o.WriteByte(Quant);
            o.Write(new byte[] { 0xFF, 0xC0, 0, 17, 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 3,
                1, 0x11, 0, 2, 0x11, 0, 3, 0x11, 0 });
            // DHT: DC table 0 (12 codes of length 4), AC table 0 (162 codes of length 8).
            o.Write(new byte[] { 0xFF, 0xC4, 0, 3 + 16 + 12, 0x00 });
            for (int l = 1; l <= 16; l++) o.WriteByte((byte)(l == 4 ? 12 : 0));
            for (int v = 0; v < 12; v++) o.WriteByte((byte)v);
            o.Write(new byte[] { 0xFF, 0xC4, 0, 3 + 16 + 162, 0x10 });
            for (int l = 1; l <= 16; l++) o.WriteByte((byte)(l == 8 ? 162 : 0));
            o.Write(AcSymbols);
            o.Write(new byte[] { 0xFF, 0xDA, 0, 12, 3, 1, 0x00, 2, 0x00, 3, 0x00, 0, 63, 0 });

            var bits = new BitWriter(o);
            var prevDc = new int[3];
            var block = new float[64];
            for (int by = 0; by < h; by += 8)
            for (int bx = 0; bx < w; bx += 8)
            for (int comp = 0; comp < 3; comp++)
            {
                for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                {
                    // Edge pixels are repeated to pad partial 8x8 blocks. For example, with w =
                    // 10, columns 10 to 15 of the second block column reuse column 9.
                    int px = Math.Min(bx + x, w - 1), row = Math.Min(by + y, h - 1);
                    int i = ((h - 1 - row) * w + px) * 4;
                    float r = rgba[i], g = rgba[i + 1], b = rgba[i + 2];
                    float v = comp == 0 ? 0.299f * r + 0.587f * g + 0.114f * b
                        : comp == 1 ? -0.168736f * r - 0.331264f * g + 0.5f * b + 128f
                        : 0.5f * r - 0.418688f * g - 0.081312f * b + 128f;
                    block[y * 8 + x] = v - 128f;
                }
                EncodeBlock(bits, block, ref prevDc[comp]);
            }
            bits.Flush();
            o.Write(new byte[] { 0xFF, 0xD9 });
            return o.ToArray();
        }

        static void EncodeBlock(BitWriter bits, float[] block, ref int prevDc)
        {
            // Separable DCT-II: rows, then columns.
            var tmp = new double[64];
            var q = new int[64];
            for (int y = 0; y < 8; y++)
            for (int u = 0; u < 8; u++)
            {
                double sum = 0;
                for (int x = 0; x < 8; x++) sum += block[y * 8 + x] * Cos[x * 8 + u];
                tmp[y * 8 + u] = sum;
            }
            for (int u = 0; u < 8; u++)
            for (int v = 0; v < 8; v++)
            {
                double sum = 0;
                for (int y = 0; y < 8; y++) sum += tmp[y * 8 + u] * Cos[y * 8 + v];
                double cu = u == 0 ? Math.Sqrt(0.5) : 1, cv = v == 0 ? Math.Sqrt(0.5) : 1;
                q[v * 8 + u] = (int)Math.Round(0.25 * cu * cv * sum / Quant);
            }
            int dc = q[0], diff = dc - prevDc;
            prevDc = dc;
            int size = SizeOf(diff);
            bits.Write(size, 4);
            bits.Write(Magnitude(diff, size), size);
            int run = 0;
            for (int k = 1; k < 64; k++)
            {
                int c = q[ZigZag[k]];
                if (c == 0) { run++; continue; }
                while (run > 15) { bits.Write(AcCode(0xF0), 8); run -= 16; }
                int s = SizeOf(c);
                bits.Write(AcCode((run << 4) | s), 8);
                bits.Write(Magnitude(c, s), s);
                run = 0;
            }
            if (run > 0) bits.Write(AcCode(0x00), 8);
        }

        static int AcCode(int symbol) => symbol == 0x00 ? 0 : symbol == 0xF0 ? 1 : 2 + (symbol >> 4) * 10 + (symbol & 15) - 1;
        static int SizeOf(int v) { v = Math.Abs(v); int s = 0; while (v > 0) { s++; v >>= 1; } return s; }
        static int Magnitude(int v, int size) => v >= 0 ? v : v + (1 << size) - 1;

        sealed class BitWriter
        {
            readonly Stream s;
            int acc, count;
            public BitWriter(Stream s) { this.s = s; }

            public void Write(int value, int n)
            {
                for (int i = n - 1; i >= 0; i--)
                {
                    acc = (acc << 1) | ((value >> i) & 1);
                    if (++count == 8) Emit();
                }
            }

            void Emit()
            {
                s.WriteByte((byte)acc);
                if (acc == 0xFF) s.WriteByte(0);   // byte stuffing
                acc = count = 0;
            }

            public void Flush()
            {
                while (count != 0) { acc = (acc << 1) | 1; if (++count == 8) Emit(); }
            }
        }
    }
}
