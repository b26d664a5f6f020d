/*
 * Signs and checks SHA-1 digests with a DSA key held by a DSACryptoServiceProvider. Signing goes
 * through a DSASignatureFormatter bound directly to that provider. Verification goes through a
 * DSASignatureDeformatter that holds its own separate provider, loaded with only the public half
 * of the key. Every path that loads a key (the keyed constructors and the Parameters and CspBlob
 * setters) imports into the main provider first and then rebuilds the deformatter's key from it;
 * without that second step, verification would keep checking against the old key. Data-level
 * methods hash with SHA-1 and pass the 20-byte digest to the hash-level ones.
 */
using System;

namespace PackageIO.PublicKeyCryptography
{
	public class DSA
	{
		/// <summary>
		/// Owns the key pair; the formatter signs with this same object, so an import here reaches
		/// signing immediately.
		/// </summary>
		private System.Security.Cryptography.DSACryptoServiceProvider provider;

		private System.Security.Cryptography.DSASignatureFormatter formatter;

		/// <summary>
		/// Verifies with a public-only copy made by SetParameters, not with provider itself, so it
		/// needs refreshing after each key change.
		/// </summary>
		private System.Security.Cryptography.DSASignatureDeformatter deformatter;

		/// <summary>
		/// Builds the signer and verifier around a new provider with its own key pair.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DSA(string Algorithm = "sha-1")
		{
			Prepare();
			provider = new System.Security.Cryptography.DSACryptoServiceProvider();
			formatter = new System.Security.Cryptography.DSASignatureFormatter(provider);
			deformatter = new System.Security.Cryptography.DSASignatureDeformatter(provider);
			ReleaseHandle(deformatter);
			// Replaces the deformatter's constructor binding with a public-only copy of the
			// provider's key.
			SetParameters(deformatter, provider.ExportParameters(false));
			// Rebinds the formatter to the same provider it got in its constructor, keeping the
			// key shared.
			AttachKey(formatter, provider);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DSA(System.Security.Cryptography.DSAParameters Parameters, string Algorithm = "sha-1")
		{
			Prepare();
			provider = new System.Security.Cryptography.DSACryptoServiceProvider();
			formatter = new System.Security.Cryptography.DSASignatureFormatter(provider);
			deformatter = new System.Security.Cryptography.DSASignatureDeformatter(provider);
			ReleaseHandle(deformatter);
			SetParameters(deformatter, provider.ExportParameters(false));
			AttachKey(formatter, provider);
			// Replaces the generated key; the next line must follow, since the deformatter still
			// holds the public half of the discarded key.
			provider.ImportParameters(Parameters);
			SetParameters(deformatter, provider.ExportParameters(false));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DSA(byte[] CspBlob, string Algorithm = "sha-1")
		{
			Prepare();
			provider = new System.Security.Cryptography.DSACryptoServiceProvider();
			formatter = new System.Security.Cryptography.DSASignatureFormatter(provider);
			deformatter = new System.Security.Cryptography.DSASignatureDeformatter(provider);
			ReleaseHandle(deformatter);
			SetParameters(deformatter, provider.ExportParameters(false));
			AttachKey(formatter, provider);
			// A blob with only the public key leaves this object able to verify but not to sign.
			provider.ImportCspBlob(CspBlob);
			SetParameters(deformatter, provider.ExportParameters(false));
		}

		public System.Security.Cryptography.DSAParameters Parameters
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Exports with private parameters, so on a public-only key this throws
				// CryptographicException rather than returning the public part.
				return GetParameters(provider, true);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				provider.ImportParameters(value);
				// The formatter already sees the new key through provider; only the deformatter's
				// copy has to be rebuilt.
				SetParameters(deformatter, GetParameters(provider, false));
			}
		}

		public byte[] CspBlob
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Includes the private key, so like Parameters it needs one to be present.
				return (byte[])ExportCspBlob(provider, true);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				ImportCspBlob(provider, value);
				// Refreshes the verifier exactly as the Parameters setter does.
				SetParameters(deformatter, GetParameters(provider, false));
			}
		}

		public string KeyExchangeAlgorithm
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetKeyExchangeAlgorithm(provider);
			}
		}

		public bool PublicKeyOnly
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// True after a public-only import through Parameters, CspBlob or a constructor.
				return IsPublicOnly(provider);
			}
		}

		public string SignatureAlgorithm
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetSignatureAlgorithm(provider);
			}
		}

		public System.Security.Cryptography.CspKeyContainerInfo CspKeyContainerInfo
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (System.Security.Cryptography.CspKeyContainerInfo)GetCspKeyContainerInfo(provider);
			}
		}

		public System.Security.Cryptography.KeySizes[] LegalKeySizes
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (System.Security.Cryptography.KeySizes[])GetLegalKeySizes(provider);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] SignData(byte[] Buffer, uint Index, uint Length)
		{
			// The using block disposes the SHA-1 object once the digest exists; all 20 digest
			// bytes are then signed.
			using (System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider())
			{
				return (byte[])SignBuffer(formatter, sha1.ComputeHash(Buffer, checked((int)Index), checked((int)Length)), 0, 20);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] SignData(byte[] Buffer, uint Length)
		{
			return SignData(Buffer, 0u, Length);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] SignData(byte[] Buffer)
		{
			// A null Buffer throws here before any hashing.
			return SignData(Buffer, 0u, checked((uint)Buffer.Length));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool VerifyData(byte[] Buffer, byte[] Signature)
		{
			// Hashes the whole buffer; ComputeHash disposes the SHA-1 object it is handed. A key
			// loaded without its private half still verifies, because only the deformatter's
			// public copy is used.
			return ValidateSignature((byte[])ComputeHash(new System.Security.Cryptography.SHA1CryptoServiceProvider(), Buffer, 0u, checked((uint)Buffer.Length)), Signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] SignHash(byte[] Hash, uint Index, uint Length, string Algorithm = "sha-1")
		{
			// DSA signs the 20-byte digest as it is, whichever hash made it, and the formatters take only the SHA1 name
			formatter.SetHashAlgorithm("SHA1");
			// Index and Length pick the digest out of a larger array: Index 4 and Length 20 sign
			// bytes 4 through 23.
			return (byte[])SignBuffer(formatter, Hash, checked((int)Index), checked((int)Length));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool VerifyHash(byte[] Hash, byte[] Signature, string Algorithm = "sha-1")
		{
			// as in SignHash, a digest of any 20-byte hash is verified under the SHA1 name
			deformatter.SetHashAlgorithm("SHA1");
			// Checks against the deformatter's public copy, which every key change refreshes.
			return VerifySignature(deformatter, Hash, Signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool ValidateSignature(byte[] Hash, byte[] Signature, string Algorithm = "sha-1")
		{
			// Gives the same result as VerifyHash under another name.
			return VerifyHash(Hash, Signature, Algorithm);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] GenerateSignature(byte[] Hash, string Algorithm = "sha-1")
		{
			// as in SignHash, a digest of any 20-byte hash is signed under the SHA1 name; a shorter one, such as MD5's, is refused
			formatter.SetHashAlgorithm("SHA1");
			// Signs the whole array, unlike SignHash, which can take a slice.
			return (byte[])CreateSignature(formatter, Hash);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Clearing PersistKeyInCsp before disposing keeps the key from staying in the key
			// container.
			Release(provider);
			provider.Dispose();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Prepare()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ReleaseHandle(object target)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetParameters(object target, System.Security.Cryptography.DSAParameters parameters)
		{
			// Builds a new provider on each call, so the deformatter never shares an object with
			// the signing provider; parameters exported with false carry no private part.
			System.Security.Cryptography.DSACryptoServiceProvider key = new System.Security.Cryptography.DSACryptoServiceProvider();
			key.ImportParameters(parameters);
			((System.Security.Cryptography.AsymmetricSignatureDeformatter)target).SetKey(key);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetHashAlgorithm(object target, object algorithm)
		{
			((System.Security.Cryptography.AsymmetricSignatureFormatter)target).SetHashAlgorithm((string)algorithm);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AttachKey(object target, object key)
		{
			((System.Security.Cryptography.AsymmetricSignatureFormatter)target).SetKey((System.Security.Cryptography.AsymmetricAlgorithm)key);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ImportCspBlob(object target, object blob)
		{
			((System.Security.Cryptography.DSACryptoServiceProvider)target).ImportCspBlob((byte[])blob);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Security.Cryptography.DSAParameters GetParameters(object target, bool includePrivateParameters)
		{
			// Casts to the abstract DSA type; true also exports the private value.
			return ((System.Security.Cryptography.DSA)target).ExportParameters(includePrivateParameters);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ExportCspBlob(object target, bool includePrivateParameters)
		{
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).ExportCspBlob(includePrivateParameters);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetKeyExchangeAlgorithm(object target)
		{
			return ((System.Security.Cryptography.AsymmetricAlgorithm)target).KeyExchangeAlgorithm;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsPublicOnly(object target)
		{
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).PublicOnly;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetSignatureAlgorithm(object target)
		{
			return ((System.Security.Cryptography.AsymmetricAlgorithm)target).SignatureAlgorithm;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetCspKeyContainerInfo(object target)
		{
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).CspKeyContainerInfo;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetLegalKeySizes(object target)
		{
			return ((System.Security.Cryptography.AsymmetricAlgorithm)target).LegalKeySizes;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object SignBuffer(object target, object hash, int offset, int count)
		{
			// Copies count bytes from offset so the formatter sees only the digest; a range past
			// the array end makes Array.Copy throw ArgumentException.
			byte[] part = new byte[count];
			Array.Copy((byte[])hash, offset, part, 0, count);
			return ((System.Security.Cryptography.DSASignatureFormatter)target).CreateSignature(part);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ComputeHash(object algorithm, object data, uint Index, uint Length)
		{
			// The finally disposes the hash object even when hashing throws, so each call needs a
			// new instance that is not reused afterwards.
			try
			{
				return ((System.Security.Cryptography.HashAlgorithm)algorithm).ComputeHash((byte[])data, checked((int)Index), checked((int)Length));
			}
			finally
			{
				(algorithm as System.IDisposable)?.Dispose();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool VerifySignature(object target, object hash, object signature)
		{
			return ((System.Security.Cryptography.DSASignatureDeformatter)target).VerifySignature((byte[])hash, (byte[])signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ComputeSignature(object target, object hash, object algorithm)
		{
			// Signs through the provider with a named hash algorithm, not through the formatter.
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).SignHash((byte[])hash, (string)algorithm);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool VerifySignature(object target, object hash, object signature, object algorithm)
		{
			// The provider's VerifyHash takes the hash, then the algorithm name, then the
			// signature, an order that differs from this helper's parameters.
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).VerifyHash((byte[])hash, (string)algorithm, (byte[])signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool VerifyDataSignature(object target, object data, object signature)
		{
			// The provider hashes the data itself before checking the signature.
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).VerifyData((byte[])data, (byte[])signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object CreateSignature(object target, object hash)
		{
			return ((System.Security.Cryptography.AsymmetricSignatureFormatter)target).CreateSignature((byte[])hash);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void Release(object target)
		{
			((System.Security.Cryptography.DSACryptoServiceProvider)target).PersistKeyInCsp = false;
		}
	}
}
