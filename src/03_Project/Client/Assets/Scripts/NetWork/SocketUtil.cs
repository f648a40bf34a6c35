/// <summary>
/// Packs numbers into little-endian byte arrays and back, least significant byte first, so 258
/// becomes {2, 1} as a short and {2, 1, 0, 0} as an int. SocketClient uses int2bytes for outgoing
/// length prefixes.
/// </summary>
public class SocketUtil
{
    public static byte[] short2bytes(short num)  
    {  
        byte[] result = new byte[2];  
        result[1] = (byte)((num >> 8) & 0xFF);  
        result[0] = (byte)((num >> 0) & 0xFF);  

        return result;  
    }  

    public static short bytes2short(byte[] b)  
    {  
        short s =(short) (((b[1] << 8) | b[0] & 0xff));  

        return s;  
    }  

    public static byte[] int2bytes(int num)  
    {  
        byte[] result = new byte[4];  
        result[0] = (byte)(num);  
        result[1] = (byte)(num >> 8);  
        result[2] = (byte)(num >> 16);  
        result[3] = (byte)(num >> 24);  
        return result;  
    }  
}
