/*
 * Checks each HMAC class against a published vector for key "Jefe" and a 28-byte message, both in
 * one Compute call and split over TransformBlock and TransformFinalBlock. It also checks that the
 * RIPEMD-160 class generates a random 64-byte key and rejects a key of another size. Hex is shared
 * with the other test classes.
 */
using System;
using System.Linq;
using System.Text;
using PackageIO.Algorithms;
using Xunit;

namespace PackageIO.Tests
{
    public class HmacTests
    {
        /// <summary>
        /// Parses each pair of hex digits into one byte, so "2b7e" becomes {0x2B, 0x7E}; an odd
        /// trailing character is ignored.
        /// </summary>
        internal static byte[] Hex(string Text)
        {
            return Enumerable.Range(0, Text.Length / 2).Select(i => Convert.ToByte(Text.Substring(i * 2, 2), 16)).ToArray();
        }

        static readonly byte[] Jefe = Encoding.ASCII.GetBytes("Jefe");
        static readonly byte[] Data = Encoding.ASCII.GetBytes("what do ya want for nothing?");

        // The published MAC, from Compute and again from TransformBlock then TransformFinalBlock.
        static void CheckMac(string Expected, Func<byte[], byte[]> Compute, Action<byte[], uint> TransformBlock, Func<byte[], uint, uint, byte[]> TransformFinalBlock)
        {
            Assert.Equal(Hex(Expected), Compute(Data));
            // Feeds the first 10 bytes and then the remaining 18 from offset 10; the final MAC
            // must equal the one-shot result.
            TransformBlock(Data, 10);
            Assert.Equal(Hex(Expected), TransformFinalBlock(Data, 10, (uint)Data.Length - 10));
        }

        [Fact]
        public void ShaFamilyMatchesPublishedVectorsWholeAndInBlocks()
        {
            var Sha1 = new HMACSHA1(Jefe);
            // The expected MACs are 20, 32, 48 and 64 bytes long in turn.
            CheckMac("effcdf6ae5eb2fa2d27416d5f184df9c259a7c79", Sha1.Compute, Sha1.TransformBlock, Sha1.TransformFinalBlock);
            var Sha256 = new HMACSHA2(Jefe);
            CheckMac("5bdcc146bf60754e6a042426089575c75a003f089d2739839dec58b964ec3843", Sha256.Compute, Sha256.TransformBlock, Sha256.TransformFinalBlock);
            var Sha384 = new HMACSHA3(Jefe);
            CheckMac("af45d2e376484031617f78d2b58a6b1b9c7ef464f5a01b47e42ec3736322445e8e2240ca5e69e2c78b3239ecfab21649", Sha384.Compute, Sha384.TransformBlock, Sha384.TransformFinalBlock);
            var Sha512 = new HMACSHA5(Jefe);
            CheckMac("164b7a7bfcf819e2e395fbe73b56e0a387bd64222e831fd610270cd7ea2505549758bf75c05a994a6d034f65f8f0e6fdcaeab1a34d4a6b4b636e070a38bce737", Sha512.Compute, Sha512.TransformBlock, Sha512.TransformFinalBlock);
        }

        [Fact]
        public void Ripemd160MatchesRfc2286AndGuardsItsKey()
        {
            var Mac = new HMACRIPEMD160(Jefe);
            CheckMac("dda6c0213a485a9e24f4742064a7f033b43c4069", Mac.Compute, Mac.TransformBlock, Mac.TransformFinalBlock);

            // Each parameterless instance gets its own random 64-byte key, so two keys must
            // differ.
            byte[] First = new HMACRIPEMD160().Key, Second = new HMACRIPEMD160().Key;
            Assert.Equal(64, First.Length);
            Assert.Equal(64, Second.Length);
            Assert.NotEqual(First, Second);

            // A 63-byte key must throw exactly System.Exception, while a 64-byte key is accepted.
            Assert.Throws<Exception>(() => { Mac.Key = new byte[63]; });
            Mac.Key = new byte[64];
        }
    }
}
