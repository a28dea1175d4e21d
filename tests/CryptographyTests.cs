/*
 * Checks the encoding and hashing helpers: that Base64 round-trips and uses its own alphabet, that
 * the decoders reject bad input, that the shift and Base64 encrypters round-trip, and that MD5
 * gives lowercase hex.
 */
using System;
using Garverio.OLE.Cryptography;
using Xunit;

namespace Garverio.OLE.Tests
{
    public class CryptographyTests
    {
        /// <summary>
        /// "hello" and "abcdefg" have 5 and 7 characters, leaving 2 and 1 over after groups of
        /// three.
        /// </summary>
        [Theory]
        [InlineData("hello")]
        [InlineData("abcdefg")]
        public void Base64RoundTripsWhateverThePadding(string text)
        {
            Assert.Equal(text, Base64.Decode(Base64.Encode(text)));
        }

        [Fact]
        public void Base64EncodesWithItsOwnAlphabet()
        {
            Assert.Equal("Q6LiR6y", Base64.Encode("hello"));
            Assert.Equal("$0", Base64.Encode("\u00F8"));
            Assert.Equal("\u00FF\u00FF\u00FF", Base64.Decode("%%%%"));
        }

        [Fact]
        public void DecodersRefuseInvalidInput()
        {
            // Assert.Throws matches the exact type, so these decoders must throw System.Exception
            // itself, not a subclass.
            Assert.Throws<Exception>(() => Base2.Decode("0101"));
            Assert.Throws<Exception>(() => Base64.Decode("ab!c"));
        }

        [Fact]
        public void ShlRoundTrips()
        {
            // Two input characters give four output characters.
            Assert.Equal("EGBB", SimpleEncrypter.EncryptShl("Aa"));
            Assert.Equal("password", SimpleEncrypter.DecryptShl(SimpleEncrypter.EncryptShl("password")));
        }

        [Fact]
        public void Base64EncryptionRoundTripsPastTheSeventeenthCharacter()
        {
            string text = "password-longer-than-seventeen";
            string encrypted = SimpleEncrypter.EncryptBase64(text);
            // The result is not plain Base64 of the text, yet DecryptBase64 restores all 30
            // characters.
            Assert.NotEqual(text, Base64.Decode(encrypted));
            Assert.Equal(text, SimpleEncrypter.DecryptBase64(encrypted));
        }

        [Fact]
        public void Md5GivesLowerCaseHex()
        {
            Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5Encrypter.GetHash("hello"));
        }
    }
}
