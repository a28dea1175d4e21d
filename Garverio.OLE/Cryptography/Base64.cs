/*
 * Encodes text as six-bit groups written with the alphabet 0-9, A-Z, a-z, '$' and '%', and decodes
 * it back, using Base2 bit strings as the intermediate form.
 */
using System;

namespace Garverio.OLE.Cryptography
{
    public static class Base64
    {
        public static string Encode(string str)
        {
            String ret = "";
            string s = Base2.Encode(str);
            // Zero bits pad the stream to a multiple of six, so "A" becomes "010000010000": two
            // groups of 16, each mapped to 'G', giving "GG".
            if (s.Length % 6 != 0) s = s.PadRight(s.Length + 6 - (s.Length % 6), '0');
            for (int i = 0; i < s.Length / 6; i++)
            {
                string ch = Base2.Decode("00" + s.Substring((i + 1) * 6 - 6, 6));
                char c = ch[0];
                if (c >= 0 && c <= 9) c = (char)(c + 48);
                else if (c >= 10 && c <= 35) c = (char)(c - 10 + 65);
                else if (c >= 36 && c <= 61) c = (char)(c - 36 + 97);
                else if (c == 62) c = '$';
                else if (c == 63) c = '%';
                ret += c.ToString();
            }
            return ret;
        }

        public static string Decode(string str)
        {
            String stmp = "";
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (Char.IsNumber(c)) c = (char)(c - 48);
                else if (Char.IsUpper(c)) c = (char)(c - 65 + 10);
                else if (Char.IsLower(c)) c = (char)(c - 97 + 36);
                else if (c == '$') c = (char)62;
                else if (c == '%') c = (char)63;
                else throw new Exception("DecodeBase64: invalid string");

                // Only the low six of the eight bits are kept, which reverses the "00" prefix
                // added in Encode.
                stmp += Base2.Encode(c.ToString()).Substring(2, 6);
            }

            // Leftover bits short of a full byte are the Encode padding and are dropped; "GG"
            // gives 12 bits, 4 are cut, and "01000001" returns 'A'.
            int nBitsMissing = stmp.Length % 8;
            if (nBitsMissing != 0)
            {
                stmp = stmp.Substring(0, stmp.Length - nBitsMissing);
            }

            return Base2.Decode(stmp);
        }
    }
}
