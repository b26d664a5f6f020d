using System;
using System.IO;
using System.Security.Cryptography;

namespace PackageIO.Encryption
{
    /// <summary>
    /// Provides the ability to encrypt and decrypt data using the Advanced Encryption Standard (AES) algorithm.
    /// </summary>
    public partial class AES
    {
        // Members
        private AesCryptoServiceProvider Alg;
        private ICryptoTransform Enc;
        private ICryptoTransform Dec;
        private byte[] _key;

        // Constructors
        /// <summary>
        /// Initializes a new instance of the Advanced Encryption Standard (AES) symmetric algorithm.
        /// </summary>
        public AES()
        {
            Alg = new AesCryptoServiceProvider();
            // 128 bits is AES's only block size, so each block is 16 bytes.
            Alg.BlockSize = 128;
            // The InitializationVector setter derives its expected length from FeedbackSize, so
            // this makes it accept 128 / 8 = 16 bytes.
            Alg.FeedbackSize = 128;
            Enc = null;
            Dec = null;
        }

        /// <summary>
        /// Initializes a new instance of the Advanced Encryption Standard (AES) symmetric algorithm./>
        /// </summary>
        /// <param name="Key">The Symetric key used for the AES algorithm</param>
        /// <param name="IV">The Initialization Vector</param>
        public AES(byte[] Key, byte[] IV)
        {
            Alg = new AesCryptoServiceProvider();
            Alg.BlockSize = 128;
            Alg.FeedbackSize = 128;
            // Key and IV go straight to the provider, so the Key and InitializationVector property
            // checks do not run here; only the provider's own size checks apply.
            Alg.Key = Key;
            Alg.IV = IV;
            Enc = null;
            Dec = null;
        }

        // Functions
        /// <summary>
        /// Determines whether this key is a valid key size.
        /// </summary>
        /// <param name="Size">The key size to be checked.</param>
        /// <returns>Returns true if the passed in key size is valid; otherwise false.</returns>
        public bool ValidKeySize(int Size)
        {
            // Stays false if no legal range matches, including when LegalKeySizes is empty.
            bool validSize = false;

            // Iterate through the array of valid key sizes
            for (int i = 0; i < Alg.LegalKeySizes.Length; i++)
            {
                // Check if current size lies between the minimum and maximum key size
                if (Size >= Alg.LegalKeySizes[i].MinSize && Size <= Alg.LegalKeySizes[i].MaxSize)
                {
                    // Check to see if the size is an inverval
                    bool IsInterval = (Alg.LegalKeySizes[i].SkipSize == 0 ? Size == Alg.LegalKeySizes[i].MinSize : (Size - Alg.LegalKeySizes[i].MinSize) % Alg.LegalKeySizes[i].SkipSize == 0);

                    // A SkipSize of 0 means the range holds only MinSize. Otherwise Size must be a
                    // whole number of steps above MinSize. For example, the range 128..256 with
                    // step 64 accepts 192 ((192 - 128) % 64 == 0) and rejects 160.
                    if (IsInterval)
                    {
                        validSize = true;
                        break;
                    }
                }
            }

            return validSize;
        }

        // Properties
        /// <summary>
        /// The symetric key used in the AES algorithm.
        /// </summary>
        public byte[] Key
        {
            get
            {
                return Alg.Key;
            }
            set
            {
                // The key length is in bytes but legal sizes are in bits, so a 32-byte key is
                // checked as 256. A null value throws before any check.
                if (ValidKeySize(value.Length * 8) == true)
                    Alg.Key = value;
                else
                    throw new CryptographicException("Invalid key size.");
            }
        }
        /// <summary>
        /// The Initialization Vector used in the AES algorithm.
        /// </summary>
        public byte[] InitializationVector
        {
            get
            {
                return Alg.IV;
            }
            set
            {
                // With the FeedbackSize of 128 set in the constructors, only a 16-byte IV passes.
                if (value.Length != Alg.FeedbackSize / 8)
                    throw new Exception("Invalid length for the Initialization Vector");
                else
                    Alg.IV = value;
            }
        }
        /// <summary>
        /// The size of the key in bits.
        /// </summary>
        public int KeySize
        {
            get
            {
                return Alg.KeySize;
            }
            set
            {
                // Validating first means a rejected size leaves the current key untouched. When
                // the provider's KeySize changes, it discards its current key, so set Key again
                // afterwards if a specific key is needed.
                if (!this.ValidKeySize(value))
                    throw new ArgumentException("The specified key size is not a valid legal key size.", value.ToString());
                Alg.KeySize = value;
            }
        }
        /// <summary>
        /// The legal block sizes.
        /// </summary>
        public KeySizes[] LegalBlockSizes
        {
            get
            {
                return Alg.LegalBlockSizes;
            }
        }
        /// <summary>
        /// The legal key sizes.
        /// </summary>
        public KeySizes[] LegalKeySizes
        {
            get
            {
                return Alg.LegalKeySizes;
            }
        }
        /// <summary>
        /// Cipher modes.
        /// </summary>
        public CipherMode CipherMode
        {
            get
            {
                return Alg.Mode;
            }
            set
            {
                Alg.Mode = value;
            }
        }

        // Methods
        /// <summary>
        /// Iterates through the buffer and processes it according the the mode selected.
        /// The Index and Length parameters will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be processed.</param>
        /// <param name="Index">The starting position to read in the buffer.</param>
        /// <param name="Length">The length to be read from.</param>
        /// <returns>processes the data</returns>
        public byte[] TransformBlock(byte[] Buffer, uint Index, uint Length, Mode Mode)
        {
            // Unspecified, or any other value, returns the caller's own array unchanged.
            switch (Mode)
            {
                case Mode.Decrypt:
                    DecryptStream(ref Buffer, ref Index, ref Length);
                    break;
                case Mode.Encrypt:
                    EncryptStream(ref Buffer, ref Index, ref Length);
                    break;
                case Mode.Unspecified:
                default:
                    break;
            }
            // For Encrypt or Decrypt this is a new array. Its length can differ from Length
            // because padding is added or removed.
            return Buffer;
        }

        /// <summary>
        /// Iterates through the buffer and processes it according the the mode selected.
        /// The Length property will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be processed.</param>
        /// <param name="Length">The length to be read from.</param>
        /// <returns>processes the data</returns>
        public byte[] TransformBlock(byte[] Buffer, uint Length, Mode Mode)
        {
            // Index is fixed at 0, so only the first Length bytes are processed.
            uint Index = 0;
            switch (Mode)
            {
                case Mode.Decrypt:
                    DecryptStream(ref Buffer, ref Index, ref Length);
                    break;
                case Mode.Encrypt:
                    EncryptStream(ref Buffer, ref Index, ref Length);
                    break;
                case Mode.Unspecified:
                default:
                    break;
            }
            return Buffer;
        }

        /// <summary>
        /// Iterates through the buffer and processes it according the the mode selected.
        /// By default the entire buffer is read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be processed.</param>
        /// <returns>processes the data</returns>
        public byte[] TransformBlock(byte[] Buffer, Mode Mode)
        {
            // Processes the whole buffer from offset 0.
            return this.TransformBlock(Buffer, (uint)Buffer.Length, Mode);
        }


        /// <summary>
        /// Iterates through the buffer and processes it according the the mode selected.
        /// The Index and Length parameters will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be processed.</param>
        /// <param name="Index">The starting position to read in the buffer.</param>
        /// <param name="Length">The length to be read from.</param>
        /// <returns>processes the data</returns>
        public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length, Mode Mode)
        {
            // Same as TransformBlock. Every call is already a complete operation, because each one
            // builds a fresh transform and flushes the final block.
            return this.TransformBlock(Buffer, Index, Length, Mode);
        }

        /// <summary>
        /// Iterates through the buffer and processes it according the the mode selected.
        /// The Length property will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be processed.</param>
        /// <param name="Length">The length to be read from.</param>
        /// <returns>processes the data</returns>
        public byte[] TransformFinalBlock(byte[] Buffer, uint Length, Mode Mode)
        {
            return this.TransformBlock(Buffer, Length, Mode);
        }

        /// <summary>
        /// Iterates through the buffer and processes it according the the mode selected.
        /// By default the entire buffer is read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be processed.</param>
        /// <returns>processes the data</returns>
        public byte[] TransformFinalBlock(byte[] Buffer, Mode Mode)
        {
            return this.TransformBlock(Buffer, Mode);
        }

        /// <summary>
        /// Encrypts the bytes of the buffer from Index through Length and hands them back through Buffer.
        /// </summary>
        private void EncryptStream(ref byte[] Buffer, ref uint Index, ref uint Length)
        {
            // A new encryptor per call means every call starts again from the IV rather than
            // continuing from the previous call. The previous encryptor is disposed first.
            Enc?.Dispose();
            Enc = Alg.CreateEncryptor();
            // The ref parameter hands the ciphertext back by replacing the caller's Buffer
            // reference.
            Buffer = TransformStream(Buffer, Index, Length, Enc);
        }

        /// <summary>
        /// Decrypts the bytes of the buffer from Index through Length and hands them back through Buffer.
        /// </summary>
        private void DecryptStream(ref byte[] Buffer, ref uint Index, ref uint Length)
        {
            // As with encryption, every call starts from the IV with a fresh decryptor.
            Dec?.Dispose();
            Dec = Alg.CreateDecryptor();
            Buffer = TransformStream(Buffer, Index, Length, Dec);
        }

        /// <summary>
        /// Runs the bytes of the buffer from Index through Length through a CryptoStream with the passed in transform.
        /// </summary>
        private static byte[] TransformStream(byte[] Buffer, uint Index, uint Length, ICryptoTransform Transform)
        {
            using (MemoryStream MS = new MemoryStream())
            using (CryptoStream CS = new CryptoStream(MS, Transform, CryptoStreamMode.Write))
            {
                // The casts to int turn values above int.MaxValue negative, and Write then throws.
                // Index + Length must lie within Buffer.
                CS.Write(Buffer, (int)Index, (int)Length);
                // Without this, the last partial block would stay inside the CryptoStream. It
                // writes the padded final block when encrypting and strips the padding when
                // decrypting. Bad padding on decryption throws CryptographicException here.
                CS.FlushFinalBlock();
                return MS.ToArray();
            }
        }

        /// <summary>
        /// Frees all allocated resources
        /// </summary>
        public void Dispose()
        {
            // Clear releases the provider along with its key material.
            Alg.Clear();
            this.Enc?.Dispose();
            this.Dec?.Dispose();
            this.Enc = null;
            this.Dec = null;
            // Only runs when _key holds an array, which is zeroed in place.
            if (_key != null)
                Array.Clear(_key, 0, _key.Length);
        }
    }
}
