/*
 * Encrypts bytes with Rijndael in CBC mode with PKCS7 padding and returns the result as Base64.
 * Key and IV are the UTF-8 bytes of the strings, so the key must come to 16, 24 or 32 bytes and
 * the IV to 16, or setting them throws.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class Encryption
{
    public static string Encrypt(byte[] plainData, string key, string iv)
    {
        byte[] keyData = Encoding.UTF8.GetBytes(key);
        byte[] ivData = Encoding.UTF8.GetBytes(iv);

        RijndaelManaged provider = new RijndaelManaged();
        provider.Key = keyData;
        provider.IV = ivData;
        provider.Mode = CipherMode.CBC;
        provider.Padding = PaddingMode.PKCS7;
        ICryptoTransform ss = provider.CreateEncryptor();

        byte[] results = ss.TransformFinalBlock(plainData, 0, plainData.Length);
        return Convert.ToBase64String(results, 0, results.Length);
    }
}
