/*
 * Converts between text and strings of '0' and '1' digits, with eight digits per character and the
 * most significant bit first; Base64 uses both directions.
 */
using System;

namespace Garverio.OLE.Cryptography
{
    // metodi di trasformazione per Base64
    public static class Base2
    {
        public static string Decode(string str)
        {
            if (str.Length % 8 != 0) throw new Exception("Encode Base2: invalid string");
            String ret = "";
            for (int i = 0; i < str.Length / 8; i++)
            {
                string ch = str.Substring((i + 1) * 8 - 8, 8);
                int bit = 0x80;
                int val = 0;
                for (int j = 0; j < 8; j++)
                {
                    // Any character other than '1' is read as a 0 bit, so "01000001" sums 64 + 1
                    // into 'A'.
                    if (ch[j] == '1') val += bit;
                    bit >>= 1;
                }
                ret += ((char)val).ToString();
            }
            return ret;
        }

        public static string Encode(string str)
        {
            String ret = "";
            for (int i = 0; i < str.Length; i++)
            {
                // The cast keeps only the low 8 bits, so characters above 255 lose their high
                // bits; 'A' (65) yields "01000001".
                Byte ch = (Byte)str[i];
                int bit = 0x80;
                while (bit > 0)
                {
                    if ((ch & bit) > 0) ret += "1";
                    else ret += "0";
                    bit >>= 1;
                }
            }
            return ret;
        }
    }
}
