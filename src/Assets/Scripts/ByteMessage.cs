/*
 * Growable byte buffer used as a message body. Write methods append values and return the new
 * length, and read methods consume from a shared offset. Every read calls reset(false), which
 * rewinds the offset to 0 and clears hasData once the last byte is consumed, so hasData tells a
 * reader the body is exhausted. A message built with the id constructor starts with that id as a
 * short, which is what the UDP receiver reads first into actId.
 */
using System.Linq;
using System.Text;
using System;
using System.Collections.Generic;

public class ByteMessage
{
	private List<byte> data;
	private int offset;
    public bool hasData = true;
	public ByteMessage ()
	{
		data = new List<byte>();
		offset = 0;
	}
	
	public ByteMessage (byte[] arr)
	{
		data = arr.ToList ();
		offset = 0;
	}

	public ByteMessage(short actId)
	{
		data = new List<byte>();
		offset = 0;
		writeShort(actId);
		this.actId = actId;
	}

	public short actId {
				get;
				set;
	}
	public void PrintByte()
	{

	}

	public int getLength()
	{
		return data.Count;
	}
	
	public int writeByte(byte b)
	{
		data.Add (b);
		return data.Count;
	}
	
	public int writeByte(int b)
	{
		data.Add ((byte)b);
		return data.Count;
	}
	
	public int writeBool(bool b) {
		// BitConverter gives one byte, 1 for true and 0 for false.
		byte[] barray = BitConverter.GetBytes(b);
		data.Add(barray[0]);
		return data.Count;
	}

	public int writeShort(short num) {
		byte[] barray = SocketUtil.short2bytes(num);
		data.Add(barray[0]);
		data.Add(barray[1]);
		return data.Count;
	}
	public int writeArrLength(int length){
		// The (short) cast keeps the low 16 bits, so 40000 is written as -25536.
		return writeShort((short)length);
	}
	public int writeInt(int num) {
        byte[] barray = SocketUtil.int2bytes(num);
        data.Add(barray[0]);
		data.Add(barray[1]);
		data.Add(barray[2]);
		data.Add(barray[3]);
		return data.Count;
	}
	
	public int writeLong(long num) {
		byte[] barray = BitConverter.GetBytes(num);
		data.Add(barray[0]);
		data.Add(barray[1]);
		data.Add(barray[2]);
		data.Add(barray[3]);
		data.Add(barray[4]);
		data.Add(barray[5]);
		data.Add(barray[6]);
		data.Add(barray[7]);
		return data.Count;
	}
	
	public int writeFloat(float num) {
		byte [] barray = BitConverter.GetBytes(num);
		data.Add(barray[0]);
		data.Add(barray[1]);
		data.Add(barray[2]);
		data.Add(barray[3]);
		return data.Count;
	}
	public int writeString(string s) 
	{
        byte[] newBytes = Encoding.UTF8.GetBytes(s);
        // The prefix counts UTF-8 bytes, not characters, so "é" gives 2. Byte counts above 32767
        // don't fit the short prefix; writeBigString uses a 4-byte one.
        writeShort((short)newBytes.Length);
		for (int i=0,len=newBytes.Length; i<len; ++i) {
			data.Add(newBytes[i]);
		}
        return data.Count;
	}

	public int writeBigString(string s) 
	{
		byte[] newBytes = Encoding.UTF8.GetBytes(s);
		writeInt(newBytes.Length);
		for (int i=0,len=newBytes.Length; i<len; ++i) {
			data.Add(newBytes[i]);
		}
		return data.Count;
	}

	public int writeData(byte[] byteData)
	{
		data.AddRange(byteData);
		return data.Count;
	}
	
	public byte readByte()
	{
		byte result = (byte) data[offset++];
		// After the last byte the offset goes back to 0, so a further read restarts at the first
		// byte.
		reset(false);
		return result;
	}
	public bool readBool()
	{
		byte[] result = new byte[1];
		result[0] = data[offset++];
		reset(false);
		return BitConverter.ToBoolean(result,0);
	}

	public short readShort() 
	{
		byte[] byteArr = new byte[2];
		for (int i = 0; i < 2; i++) {
			byteArr[i] = data[offset++];
		}
		reset(false);
		return BitConverter.ToInt16(byteArr, 0);
	}
	public short readArrLength(){
		return readShort ();
	}
	
	public long readLong() 
	{
		byte[] byteArr = new byte[8];
		for (int i=0; i<8; i++) {
			byteArr[i] = data[offset++];
		}
		reset(false);
		return BitConverter.ToInt64(byteArr,0);
	}
	
	public int readInt() 
	{
		byte[] byteArr = new byte[4];
		for (int i=0; i<4; i++) {
			byteArr[i] = data[offset++];
		}
		reset(false);
		return BitConverter.ToInt32(byteArr,0);
	}
	
	public float readFloat() 
	{
		byte[] byteArr = new byte[4];
		for (int i=0; i<4; i++) {
			byteArr[i] = data[offset++];
		}
		reset(false);
		return BitConverter.ToSingle(byteArr,0);
	}
	
	public string readString() 
	{
		short strLen = readShort();
		// A negative or too large prefix throws here, before any bytes are copied.
		if (strLen < 0 || strLen > data.Count - offset)
		{
			throw new ArgumentOutOfRangeException("strLen");
		}
		
		byte[] byteArr = new byte[strLen];
		for (int i=0; i<strLen; i++) {
			byteArr[i] = data[offset++];
		}
		reset(false);

		string result = Encoding.UTF8.GetString(byteArr);
		return result;
	}
	
	public byte[] getData()
	{
		// Returns a new array; changing it leaves the buffer as it is.
		return data.ToArray ();
	}

	public void reset(bool isForce)
	{
		// isForce rewinds even in the middle of the buffer and leaves hasData unchanged.
		if (isForce) 
		{
			offset = 0;
		}
		else
		{
			if(offset >= data.Count)
			{
				offset = 0;
				hasData = false;
			}
		}
	}

	public void clear()
	{
		data.Clear ();
		offset = 0;
	}

}
