/*
 * Exercises the DSA wrapper by signing data or a precomputed hash and verifying the signature. It
 * checks that a one-bit change breaks verification and that signing after Dispose throws. Keys are
 * moved to a new or existing instance by CSP blob or by parameters, and signatures are made with
 * both the default hash and RIPEMD-160.
 */
using System.Security.Cryptography;
using System.Text;
using Xunit;
using Dsa = PackageIO.PublicKeyCryptography.DSA;

namespace PackageIO.Tests
{
    public class DsaTests
    {
        static readonly byte[] Data = Encoding.ASCII.GetBytes("Xbox 360 package header");

        [Fact]
        public void SignDataVerifiesAndAChangedByteFails()
        {
            var Signer = new Dsa();
            byte[] Signature = Signer.SignData(Data);
            // DSA over a 20-byte hash yields r and s of 20 bytes each, 40 bytes in all.
            Assert.Equal(40, Signature.Length);
            Assert.True(Signer.VerifyData(Data, Signature));

            byte[] Changed = (byte[])Data.Clone();
            // Flipping the lowest bit of the first byte must be enough to make verification fail.
            Changed[0] ^= 1;
            Assert.False(Signer.VerifyData(Changed, Signature));

            Signer.Dispose();
            Assert.Throws<System.ObjectDisposedException>(() => Signer.SignData(Data));
        }

        [Fact]
        public void KeysMovedByCspBlobOrParametersVerify()
        {
            var Signer = new Dsa();
            byte[] Signature = Signer.SignData(Data);

            // Both the CSP blob and the parameters carry enough of the key for a new instance to
            // verify the original signature.
            Assert.True(new Dsa(Signer.CspBlob).VerifyData(Data, Signature));
            Assert.True(new Dsa(Signer.Parameters).VerifyData(Data, Signature));

            var Other = new Dsa();
            // A separately generated key pair must reject the signature until the signer's blob is
            // assigned to it.
            Assert.False(Other.VerifyData(Data, Signature));
            Other.CspBlob = Signer.CspBlob;
            Assert.True(Other.VerifyData(Data, Signature));
        }

        [Fact]
        public void HashSignaturesVerify()
        {
            var Signer = new Dsa();
            byte[] Hash = new SHA1Managed().ComputeHash(Data);

            // Signs the 20 bytes from offset 0 of the SHA-1 hash with no algorithm name given.
            byte[] Signature = Signer.SignHash(Hash, 0, 20);
            Assert.True(Signer.VerifyHash(Hash, Signature));
            Assert.True(Signer.ValidateSignature(Hash, Signer.GenerateSignature(Hash)));

            // Changing the last hash byte invalidates the earlier signature.
            Hash[19] ^= 1;
            Assert.False(Signer.VerifyHash(Hash, Signature));

            byte[] Ripemd = new RIPEMD160Managed().ComputeHash(Data);
            // A RIPEMD-160 hash is also 20 bytes; the algorithm name must be passed both when
            // signing and when verifying.
            Assert.True(Signer.VerifyHash(Ripemd, Signer.SignHash(Ripemd, 0, 20, "ripemd160"), "ripemd160"));
            Assert.True(Signer.ValidateSignature(Ripemd, Signer.GenerateSignature(Ripemd, "ripemd160"), "ripemd160"));
        }
    }
}
