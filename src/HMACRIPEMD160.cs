using System;
using System.Security.Cryptography;

namespace PackageIO.Algorithms
{
    /// <summary>
    /// Hash-based Message Authentication Code (HMAC) calculation using the RIPEMD160 hash function.
    /// </summary>
    public class HMACRIPEMD160
    {
        // Members
        private System.Security.Cryptography.HMACRIPEMD160 HMAC;
        /// <summary>
        /// Holds the result of the most recent TransformFinalBlock or Compute call. It is null
        /// until one of them has run.
        /// </summary>
        private byte[] Hash;

        /// <summary>
        /// Initializes a new instance of HMACRIPEMD160.
        /// </summary>
        public HMACRIPEMD160()
        {
            // Create an instance of HMACRIPEMD160
            this.HMAC = new System.Security.Cryptography.HMACRIPEMD160();

            // Generate a key
            this.HMAC.Key = OtherAlgorithms.GetRandomBytes(MinimumKeySize);
        }

        /// <summary>
        /// Initializes a new instance of HMACRIPEMD160.
        /// </summary>
        /// <param name="Key">The key used in RIPEMD160.</param>
        public HMACRIPEMD160(byte[] Key)
        {
            // Set members to default values.
            this.HMAC = new System.Security.Cryptography.HMACRIPEMD160();
            // Assigned directly, so the 64-byte minimum enforced by the Key property does not
            // apply here.
            this.HMAC.Key = Key;
        }

        // Properties
        /// <summary>
        /// 64
        /// </summary>
        public int MinimumKeySize { get { return 64; } }
        /// <summary>
        /// A cryptographic key used for the underlying algorithm.
        /// </summary>
        public byte[] Key
        {
            get
            {
                return HMAC.Key;
            }
            set
            {
                // MinimumKeySize counts bytes, so the key must be at least 64 bytes long.
                if (value.Length < MinimumKeySize)
                    throw new Exception("Minimum key size is 64.");
                else
                    HMAC.Key = value;
            }
        }
        /// <summary>
        /// Returns the last calculated hash.
        /// </summary>
        public byte[] GetHashBytes { get { return Hash; } }

        // Functions
        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// The Index and Length parameters will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        /// <param name="Index">The starting position to read in the buffer.</param>
        /// <param name="Length">The length to be read from.</param>
        public void TransformBlock(byte[] Buffer, uint Index, uint Length)
        {
            // With a null output buffer, the bytes only feed the running hash state. Successive
            // calls accumulate until a TransformFinalBlock call ends the message.
            this.HMAC.TransformBlock(Buffer, (int)Index, (int)Length, null, 0);
        }

        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// The Length property will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        /// <param name="Length">The length to be read from.</param>
        public void TransformBlock(byte[] Buffer, uint Length)
        {
            // Reads from offset 0. A Length above int.MaxValue turns negative when cast and is
            // rejected by the underlying call.
            this.HMAC.TransformBlock(Buffer, 0, (int)Length, null, 0);
        }

        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// By default the entire buffer is read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        public void TransformBlock(byte[] Buffer)
        {
            // A null Buffer throws here, before anything is hashed.
            this.HMAC.TransformBlock(Buffer, 0, Buffer.Length, null, 0);
        }

        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// The Index and Length parameters will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        /// <param name="Index">The starting position to read in the buffer.</param>
        /// <param name="Length">The length to be read from.</param>
        /// <returns>Computed Hash</returns>
        public byte[] TransformFinalBlock(byte[] Buffer, uint Index, uint Length)
        {
            // Transform the block into the hash.
            this.HMAC.TransformFinalBlock(Buffer, (int)Index, (int)Length);

            // Get the hash bytes
            Hash = HMAC.Hash;
            // The hash must be read before the reset. Initialize clears the running state but
            // keeps the key, so the next TransformBlock starts a new message.
            HMAC.Initialize();

            // Return the final block
            return Hash;
        }

        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// The Length property will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        /// <param name="Length">The length to be read from.</param>
        /// <returns>Computed Hash</returns>
        public byte[] TransformFinalBlock(byte[] Buffer, uint Length)
        {
            // Transform the block into the hash.
            this.HMAC.TransformFinalBlock(Buffer, 0, (int)Length);

            // Get the hash bytes
            Hash = HMAC.Hash;
            // The hash must be read before the reset, so the next message starts from a clean
            // state with the same key.
            HMAC.Initialize();

            // Return the final block
            return Hash;
        }

        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// By default the entire buffer is read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        /// <returns>Computed Hash</returns>
        public byte[] TransformFinalBlock(byte[] Buffer)
        {
            // Transform the block into the hash.
            this.HMAC.TransformFinalBlock(Buffer, 0, Buffer.Length);

            // Get the hash bytes
            Hash = HMAC.Hash;
            // The hash must be read before the reset, so the next message starts from a clean
            // state with the same key.
            HMAC.Initialize();

            // Return the final block
            return Hash;
        }

        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// The Index and Length parameters will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        /// <param name="Index">The starting position to read in the buffer.</param>
        /// <param name="Length">The length to be read from.</param>
        /// <returns>Computed Hash</returns>
        public byte[] Compute(byte[] Buffer, uint Index, uint Length)
        {
            // Any data already fed through TransformBlock is included in this result, because
            // Compute only finishes the current message.
            return this.TransformFinalBlock(Buffer, Index, Length);
        }

        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// The Length property will control the length of the buffer
        /// to read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        /// <param name="Length">The length to be read from.</param>
        /// <returns>Computed Hash</returns>
        public byte[] Compute(byte[] Buffer, uint Length)
        {
            return this.TransformFinalBlock(Buffer, Length);
        }

        /// <summary>
        /// Iterates through the buffer, calculating the hash as it passes.
        /// By default the entire buffer is read from.
        /// </summary>
        /// <param name="Buffer">The bytes to be hashed.</param>
        /// <returns>Computed Hash</returns>
        public byte[] Compute(byte[] Buffer)
        {
            return this.TransformFinalBlock(Buffer);
        }

        /// <summary>
        /// Frees all allocated resources
        /// </summary>
        public void Clear()
        {
            // Clear releases the underlying HMAC and its key, so this instance cannot compute
            // further hashes.
            this.HMAC.Clear();
        }

        /// <summary>
        /// Frees all allocated resources
        /// </summary>
        public void Dispose()
        {
            // Release the memory on the HMAC
            this.HMAC.Clear();
        }
    }
}
