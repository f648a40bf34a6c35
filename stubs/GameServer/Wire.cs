// Stands in for the game's server: the client's binary encoding (ByteMessage) and packet framing, little-endian.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
    // Writes a packet payload the way the client's ByteMessage reads it.
    public class PacketWriter
    {
        private readonly MemoryStream ms = new MemoryStream();

        public PacketWriter Byte(int v) { ms.WriteByte((byte)v); return this; }
        public PacketWriter Bool(bool v) { ms.WriteByte(v ? (byte)1 : (byte)0); return this; }
        public PacketWriter Short(int v) { Put(BitConverter.GetBytes((short)v)); return this; }
        public PacketWriter Int(int v) { Put(BitConverter.GetBytes(v)); return this; }
        public PacketWriter Long(long v) { Put(BitConverter.GetBytes(v)); return this; }
        public PacketWriter Float(float v) { Put(BitConverter.GetBytes(v)); return this; }

        // s16 byte count + UTF-8.
        public PacketWriter Str(string v)
        {
            byte[] b = Encoding.UTF8.GetBytes(v ?? string.Empty);
            Short(b.Length);
            Put(b);
            return this;
        }

        // arr<(i32 id, f32 value)>, the client's property list.
        public PacketWriter PropList(IList<KeyValuePair<int, float>> props)
        {
            Short(props.Count);
            foreach (KeyValuePair<int, float> p in props)
            {
                Int(p.Key);
                Float(p.Value);
            }
            return this;
        }

        // arr<(i32, i32)>.
        public PacketWriter Pairs(IList<KeyValuePair<int, int>> pairs)
        {
            Short(pairs.Count);
            foreach (KeyValuePair<int, int> p in pairs)
            {
                Int(p.Key);
                Int(p.Value);
            }
            return this;
        }

        public PacketWriter Ints(IList<int> values)
        {
            Short(values.Count);
            foreach (int v in values)
                Int(v);
            return this;
        }

        public byte[] ToArray() { return ms.ToArray(); }

        private void Put(byte[] b)
        {
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(b);
            ms.Write(b, 0, b.Length);
        }
    }

    // One reply packet: command id and payload.
    public class Packet
    {
        public short CmdId;
        public byte[] Payload;

        public Packet(short cmdId, byte[] payload)
        {
            CmdId = cmdId;
            Payload = payload ?? Array.Empty<byte>();
        }

        public Packet(short cmdId, PacketWriter w) : this(cmdId, w.ToArray())
        {
        }

        // HTTP reply framing: [i32 len of what follows][i16 cmd][payload].
        public byte[] ToHttp()
        {
            return Frame(2 + Payload.Length);
        }

        // Socket (TCP/UDP) framing towards the client: [i32 len including these 4 bytes][i16 cmd][payload].
        public byte[] ToSocket()
        {
            return Frame(6 + Payload.Length);
        }

        private byte[] Frame(int len)
        {
            byte[] b = new byte[6 + Payload.Length];
            BitConverter.GetBytes(len).CopyTo(b, 0);
            BitConverter.GetBytes(CmdId).CopyTo(b, 4);
            Payload.CopyTo(b, 6);
            return b;
        }

        public static byte[] JoinHttp(IEnumerable<Packet> packets)
        {
            MemoryStream ms = new MemoryStream();
            foreach (Packet p in packets)
            {
                byte[] b = p.ToHttp();
                ms.Write(b, 0, b.Length);
            }
            return ms.ToArray();
        }
    }

    // Reads what the client's ByteMessage writes (binary requests: level.lt, TCP, UDP).
    public class PacketReader
    {
        private readonly byte[] data;
        private int pos;

        public PacketReader(byte[] data, int offset = 0)
        {
            this.data = data;
            pos = offset;
        }

        public int Remaining { get { return data.Length - pos; } }

        public byte Byte() { Need(1); return data[pos++]; }
        public bool Bool() { return Byte() != 0; }
        public short Short() { Need(2); short v = BitConverter.ToInt16(data, pos); pos += 2; return v; }
        public int Int() { Need(4); int v = BitConverter.ToInt32(data, pos); pos += 4; return v; }
        public long Long() { Need(8); long v = BitConverter.ToInt64(data, pos); pos += 8; return v; }
        public float Float() { Need(4); float v = BitConverter.ToSingle(data, pos); pos += 4; return v; }

        public string Str()
        {
            int len = Short();
            Need(len);
            string s = Encoding.UTF8.GetString(data, pos, len);
            pos += len;
            return s;
        }

        // i32 byte count + UTF-8 (the client's writeBigString).
        public string BigStr()
        {
            int len = Int();
            Need(len);
            string s = Encoding.UTF8.GetString(data, pos, len);
            pos += len;
            return s;
        }

        private void Need(int n)
        {
            if (n < 0 || pos + n > data.Length)
                throw new FormatException("packet too short");
        }
    }
}
