/*
 * Checks RC4 encryption against known vectors. It also checks that the keystream continues across
 * split calls and ranged calls, that a clone resumes from the same keystream point, and that Reset
 * restarts the keystream so applying it twice restores the input.
 */
using System;
using System.Linq;
using System.Text;
using Isolib.Encryptions;
using Xunit;
using static PackageIO.Tests.HmacTests;

namespace PackageIO.Tests
{
    public class Rc4Tests
    {
        static byte[] Encrypt(string Key, string Text)
        {
            byte[] KeyBytes = Encoding.ASCII.GetBytes(Key), Data = Encoding.ASCII.GetBytes(Text);
            // Encrypts Data in place through the ref argument, so the returned array is the
            // ciphertext.
            new RC4(ref KeyBytes).TransformFinalBlock(ref Data);
            return Data;
        }

        [Fact]
        public void KnownVectors()
        {
            Assert.Equal(Hex("BBF316E8D940AF0AD3"), Encrypt("Key", "Plaintext"));
            Assert.Equal(Hex("1021BF0420"), Encrypt("Wiki", "pedia"));
            Assert.Equal(Hex("459448701A190F4FA514250A38D4"), Encrypt("Secret", "Attack at dawn"));
        }

        [Fact]
        public void KeystreamCarriesOnAcrossCallsRangesResetsAndClones()
        {
            byte[] Key = Encoding.ASCII.GetBytes("Secret");
            byte[] Whole = new byte[32];
            // Encrypting 32 zero bytes yields the raw keystream for reference.
            new RC4(ref Key).TransformBlock(ref Whole);

            var Rc4 = new RC4(ref Key);
            byte[] Split = new byte[32];
            Rc4.TransformBlock(ref Split, 10);
            // The clone is taken after 10 bytes, so it holds the cipher state from that point.
            var Copy = (RC4)Rc4.Clone();
            // Continuing from offset 10 for 22 bytes must match the one-pass result, so state
            // carries over between calls.
            Rc4.TransformBlock(ref Split, 10, 22);
            Assert.Equal(Whole, Split);

            byte[] FromCopy = new byte[22];
            Copy.TransformBlock(ref FromCopy);
            Assert.Equal(Whole.Skip(10), FromCopy);

            byte[] Ranged = new byte[8];
            // Counts full collections around Reset; the count must stay the same.
            int Collections = GC.CollectionCount(GC.MaxGeneration);
            Rc4.Reset();
            Assert.Equal(Collections, GC.CollectionCount(GC.MaxGeneration));
            // After Reset only bytes 2 to 5 are XORed with the first 4 keystream bytes, and the
            // bytes outside the range stay zero.
            Rc4.TransformBlock(ref Ranged, 2, 4);
            Assert.Equal(new byte[2].Concat(Whole.Take(4)).Concat(new byte[2]), Ranged);

            Rc4.Reset();
            // Split holds the keystream, so applying the restarted keystream again XORs it back to
            // all zeros.
            Rc4.TransformFinalBlock(ref Split);
            Assert.Equal(new byte[32], Split);
        }
    }
}
