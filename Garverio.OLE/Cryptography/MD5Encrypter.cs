/*
 * Returns the MD5 hash of a string as 32 lowercase hexadecimal digits.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Garverio.OLE.Cryptography
{
    public static class MD5Encrypter
    {
        public static String GetHash(String input)
        {
            MD5 md5Hash = MD5.Create();

            // Encoding.Default chooses the input bytes, so the hash of non-ASCII text depends on
            // the platform's default encoding.
            byte[] data = md5Hash.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();

            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString();
        }
    }
}
