/*
 * Holds two reversible text scramblings: one spreads each character's nibbles as letters 'A' to
 * 'P', the other XORs each character with a position-based key before Base64 encoding.
 */
using System;

namespace Garverio.OLE.Cryptography
{
    public static class SimpleEncrypter
    {
        public static String DecryptShl(String value)
        {
            String ret = "";
            int charsCount = value.Length;
            if (charsCount == 0)
            {
                return ret;
            }

            charsCount = charsCount / 2;
            for (int i = 0; i < charsCount; i++)
            {
                // With odd-length input the last character is ignored. For "EGIJ", E pairs with I
                // (4*16+8=72, 'H') and G pairs with J ('i').
                int c = ((Convert.ToInt32(value[i]) - Convert.ToInt32('A')) << 4) + (Convert.ToInt32(value[i + charsCount]) - Convert.ToInt32('A'));
                ret += Convert.ToChar(c).ToString();
            }

            return ret;
        }

        public static String EncryptShl(String value)
        {
            int charsCount = value.Length;
            if (charsCount == 0)
            {
                return "";
            }

            char[] result = new char[charsCount * 2];
            for (int i = 0; i < charsCount; i++)
            {
                int c = value[i];
                // High nibbles fill the first half and low nibbles the second, so "Hi" (0x48,
                // 0x69) becomes "EGIJ"; only bits 0 to 7 are encoded.
                result[i] = (char)(((c >> 4) & 15) + 'A');
                result[i + charsCount] = (char)((c & 15) + 'A');
            }
            return new String(result);
        }

        public static String DecryptBase64(String value)
        {
            String ret = "";
            string bin = Base64.Decode(value);
            for (int i = 0; i < bin.Length; i++)
            {
                // The 0xFF mask matches the 8-bit truncation that Base2 applies when encrypting,
                // so keys above 255 still cancel out.
                ret += ((char)((bin[i] ^ 0xF * (i + 1)) & 0xFF)).ToString();
            }
            return ret;
        }

        public static String EncryptBase64(String value)
        {
            String ret = "";
            for (int i = 0; i < value.Length; i++)
            {
                // The key is 15*(i+1) because multiplication binds before XOR: 'A' (65) ^ 15 is
                // 'N' (78), which Base64 encodes as "JW". A character above 255 does not survive
                // the round trip.
                ret += ((char)(value[i] ^ 0xF * (i + 1))).ToString();
            }
            return Base64.Encode(ret);
        }
    }
}
