/*
 * Encrypts strings as UTF-8 bytes with DES and returns Base64 text, and decrypts the reverse way,
 * using one static key and IV shared by every call; null or empty input yields an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CaldaVan.CommonUtil
{
    public class DESEncryption
    {
        private static byte[] _key = { 1, 2, 3, 4, 5, 6, 7, 8 };
        private static byte[] _IV = { 8, 7, 6, 5, 4, 3, 2, 1 };

        private static void SetKey(byte[] _newKey)
        {
            _key = _newKey;
        }

        private static void SetIV(byte[] _newIV)
        {
            _IV = _newIV;
        }

        private DESEncryption() { }    // This class cannot be instantiated.

        public static string Decrypt(string data)
        {
            if (data == null || data.Length == 0)
                return "";

            // Text that is not valid Base64 throws FormatException here, before any decryption is
            // attempted.
            byte[] enc = Convert.FromBase64String(data);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();
            CryptoStream csDecode = new CryptoStream(ms, des.CreateDecryptor(_key, _IV), CryptoStreamMode.Write);

            csDecode.Write(enc, 0, enc.Length);
            // FlushFinalBlock writes the last, padded block into the stream; without it ms.ToArray
            // would miss the final bytes.
            csDecode.FlushFinalBlock();

            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static string Encrypt(string data)
        {
            if (data == null || data.Length == 0)
                return "";

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            MemoryStream ms = new MemoryStream();
            CryptoStream csEncode = new CryptoStream(ms, des.CreateEncryptor(_key, _IV), CryptoStreamMode.Write);

            csEncode.Write(bytes, 0, bytes.Length);
            // As in Decrypt, the final padded block is only written by this call.
            csEncode.FlushFinalBlock();

            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
