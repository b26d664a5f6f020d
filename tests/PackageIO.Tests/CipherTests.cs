/*
 * Checks the AES and DES wrappers against published single-block test vectors in ECB mode and
 * decrypts the results back to the plaintext. It also covers CBC encryption of a sub-range of a
 * buffer, the unspecified mode passing input through, and rejection of a wrong-sized key or IV.
 * Hex comes from HmacTests through a static import.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using DES = PackageIO.Encryption.DES;
using PackageIO.Encryption;
using Xunit;
using static PackageIO.Tests.HmacTests;

namespace PackageIO.Tests
{
    public class CipherTests
    {
        [Fact]
        public void AesEncryptsTheNistVectorAndDecryptsItBack()
        {
            var Aes = new AES { Key = Hex("2b7e151628aed2a6abf7158809cf4f3c"), CipherMode = CipherMode.ECB };
            byte[] Plain = Hex("6bc1bee22e409f96e93d7e117393172a");

            byte[] Cipher = Aes.TransformBlock(Plain, Mode.Encrypt);
            // Take(16) compares only the first block, so any bytes the transform appends after it
            // are left unchecked.
            Assert.Equal(Hex("3ad77bb40d7a3660a89ecaf32466ef97"), Cipher.Take(16));
            Assert.Equal(Plain, Aes.TransformFinalBlock(Cipher, Mode.Decrypt));
            // Mode.Unspecified must hand back the very same array instance, not a copy.
            Assert.Same(Plain, Aes.TransformBlock(Plain, Mode.Unspecified));
        }

        [Fact]
        public void AesInCbcTransformsOnlyTheChosenRange()
        {
            var Aes = new AES(Hex("000102030405060708090a0b0c0d0e0f"), new byte[16]);
            byte[] Buffer = Enumerable.Range(0, 48).Select(i => (byte)i).ToArray();
            byte[] Range = Buffer.Skip(8).Take(32).ToArray();

            // Encrypting bytes 8 to 39 of the 48-byte buffer must equal encrypting a standalone
            // copy of those 32 bytes.
            byte[] Cipher = Aes.TransformBlock(Buffer, 8, 32, Mode.Encrypt);
            Assert.Equal(Aes.TransformBlock(Range, Mode.Encrypt), Cipher);
            Assert.Equal(Range, Aes.TransformBlock(Cipher, Mode.Decrypt));

            // A 15-byte key is not a valid AES key length, so the setter must throw
            // CryptographicException.
            Assert.Throws<CryptographicException>(() => { Aes.Key = new byte[15]; });
        }

        [Fact]
        public void DesEncryptsTheKnownVectorAndDecryptsItBack()
        {
            var Des = new DES { Key = Hex("133457799BBCDFF1"), CipherMode = CipherMode.ECB };
            byte[] Plain = Hex("0123456789ABCDEF");

            byte[] Cipher = Des.TransformBlock(Plain, (uint)Plain.Length, Mode.Encrypt);
            Assert.Equal(Hex("85E813540F0AB405"), Cipher.Take(8));
            Assert.Equal(Plain, Des.TransformBlock(Cipher, Mode.Decrypt));

            // Assert.Throws requires exactly System.Exception, not a subclass, when a 16-byte IV
            // is set on the DES wrapper.
            Assert.Throws<Exception>(() => { Des.InitializationVector = new byte[16]; });
        }
    }
}
