using System;

namespace PackageIO.PublicKeyCryptography
{
	public class DSA
	{
		private System.Security.Cryptography.DSACryptoServiceProvider provider;

		private System.Security.Cryptography.DSASignatureFormatter formatter;

		private System.Security.Cryptography.DSASignatureDeformatter deformatter;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DSA(string Algorithm = "sha-1")
		{
			Prepare();
			provider = new System.Security.Cryptography.DSACryptoServiceProvider();
			formatter = new System.Security.Cryptography.DSASignatureFormatter(provider);
			deformatter = new System.Security.Cryptography.DSASignatureDeformatter(provider);
			ReleaseHandle((object)deformatter);
			SetParameters((object)deformatter, provider.ExportParameters(false));
			AttachKey((object)formatter, (object)provider);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DSA(System.Security.Cryptography.DSAParameters Parameters, string Algorithm = "sha-1")
		{
			Prepare();
			provider = new System.Security.Cryptography.DSACryptoServiceProvider();
			formatter = new System.Security.Cryptography.DSASignatureFormatter(provider);
			deformatter = new System.Security.Cryptography.DSASignatureDeformatter(provider);
			ReleaseHandle((object)deformatter);
			SetParameters((object)deformatter, provider.ExportParameters(false));
			AttachKey((object)formatter, (object)provider);
			provider.ImportParameters(Parameters);
			SetParameters((object)deformatter, provider.ExportParameters(false));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public DSA(byte[] CspBlob, string Algorithm = "sha-1")
		{
			Prepare();
			provider = new System.Security.Cryptography.DSACryptoServiceProvider();
			formatter = new System.Security.Cryptography.DSASignatureFormatter(provider);
			deformatter = new System.Security.Cryptography.DSASignatureDeformatter(provider);
			ReleaseHandle((object)deformatter);
			SetParameters((object)deformatter, provider.ExportParameters(false));
			AttachKey((object)formatter, (object)provider);
			provider.ImportCspBlob(CspBlob);
			SetParameters((object)deformatter, provider.ExportParameters(false));
		}

		public System.Security.Cryptography.DSAParameters Parameters
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return GetParameters((object)provider, true);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				provider.ImportParameters(value);
				SetParameters((object)deformatter, GetParameters((object)provider, false));
			}
		}

		public byte[] CspBlob
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (byte[])GetKeyHandle((object)provider, true);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
				BindFormatter((object)provider, (object)value);
				SetParameters((object)deformatter, GetParameters((object)provider, false));
			}
		}

		public string KeyExchangeAlgorithm
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetSignatureHandle((object)provider);
			}
		}

		public bool PublicKeyOnly
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return HasValue((object)provider);
			}
		}

		public string SignatureAlgorithm
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (string)GetState((object)provider);
			}
		}

		public System.Security.Cryptography.CspKeyContainerInfo CspKeyContainerInfo
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (System.Security.Cryptography.CspKeyContainerInfo)GetProviderHandle((object)provider);
			}
		}

		public System.Security.Cryptography.KeySizes[] LegalKeySizes
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return (System.Security.Cryptography.KeySizes[])GetDataHandle((object)provider);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] SignData(byte[] Buffer, uint Index, uint Length)
		{
			using (System.Security.Cryptography.SHA1CryptoServiceProvider sHA1CryptoServiceProvider = new System.Security.Cryptography.SHA1CryptoServiceProvider())
			{
				return (byte[])SignBuffer((object)formatter, (object)sHA1CryptoServiceProvider.ComputeHash(Buffer, checked((int)Index), checked((int)Length)), 0, 20);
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
			return SignData(Buffer, 0u, checked((uint)Buffer.Length));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool VerifyData(byte[] Buffer, byte[] Signature)
		{
			return ValidateSignature((byte[])SignRange((object)new System.Security.Cryptography.SHA1CryptoServiceProvider(), (object)Buffer, 0u, checked((uint)Buffer.Length)), Signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] SignHash(byte[] Hash, uint Index, uint Length, string Algorithm = "sha-1")
		{
			// DSA signs the 20-byte digest as it is, whichever hash made it, and the formatters take only the SHA1 name
			formatter.SetHashAlgorithm("SHA1");
			return (byte[])SignBuffer((object)formatter, (object)Hash, checked((int)Index), checked((int)Length));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool VerifyHash(byte[] Hash, byte[] Signature, string Algorithm = "sha-1")
		{
			// as in SignHash, a digest of any 20-byte hash is verified under the SHA1 name
			deformatter.SetHashAlgorithm("SHA1");
			return VerifyHandle((object)deformatter, (object)Hash, (object)Signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool ValidateSignature(byte[] Hash, byte[] Signature, string Algorithm = "sha-1")
		{
			return VerifyHash(Hash, Signature, Algorithm);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public byte[] GenerateSignature(byte[] Hash, string Algorithm = "sha-1")
		{
			// as in SignHash, a digest of any 20-byte hash is signed under the SHA1 name; a shorter one, such as MD5's, is refused
			formatter.SetHashAlgorithm("SHA1");
			return (byte[])CreateSignature((object)formatter, (object)Hash);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			Release((object)provider);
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
			System.Security.Cryptography.DSACryptoServiceProvider key = new System.Security.Cryptography.DSACryptoServiceProvider();
			key.ImportParameters(parameters);
			((System.Security.Cryptography.AsymmetricSignatureDeformatter)target).SetKey(key);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetProvider(object target, object algorithm)
		{
			((System.Security.Cryptography.AsymmetricSignatureFormatter)target).SetHashAlgorithm((string)algorithm);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AttachKey(object target, object key)
		{
			((System.Security.Cryptography.AsymmetricSignatureFormatter)target).SetKey((System.Security.Cryptography.AsymmetricAlgorithm)key);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void BindFormatter(object target, object blob)
		{
			((System.Security.Cryptography.DSACryptoServiceProvider)target).ImportCspBlob((byte[])blob);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static System.Security.Cryptography.DSAParameters GetParameters(object target, bool includePrivateParameters)
		{
			return ((System.Security.Cryptography.DSA)target).ExportParameters(includePrivateParameters);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetKeyHandle(object target, bool includePrivateParameters)
		{
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).ExportCspBlob(includePrivateParameters);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetSignatureHandle(object target)
		{
			return ((System.Security.Cryptography.AsymmetricAlgorithm)target).KeyExchangeAlgorithm;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool HasValue(object target)
		{
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).PublicOnly;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetState(object target)
		{
			return ((System.Security.Cryptography.AsymmetricAlgorithm)target).SignatureAlgorithm;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetProviderHandle(object target)
		{
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).CspKeyContainerInfo;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetDataHandle(object target)
		{
			return ((System.Security.Cryptography.AsymmetricAlgorithm)target).LegalKeySizes;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object SignBuffer(object target, object hash, int offset, int count)
		{
			byte[] part = new byte[count];
			Array.Copy((byte[])hash, offset, part, 0, count);
			return ((System.Security.Cryptography.DSASignatureFormatter)target).CreateSignature(part);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object SignRange(object algorithm, object data, uint Index, uint Length)
		{
			try
			{
				return ((System.Security.Cryptography.HashAlgorithm)algorithm).ComputeHash((byte[])data, checked((int)Index), checked((int)Length));
			}
			finally
			{
				System.IDisposable obj = (System.IDisposable)((algorithm is System.IDisposable) ? algorithm : null);
				obj?.Dispose();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool VerifyHandle(object target, object hash, object signature)
		{
			return ((System.Security.Cryptography.DSASignatureDeformatter)target).VerifySignature((byte[])hash, (byte[])signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ComputeSignature(object target, object hash, object algorithm)
		{
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).SignHash((byte[])hash, (string)algorithm);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool VerifySignature(object target, object hash, object signature, object algorithm)
		{
			return ((System.Security.Cryptography.DSACryptoServiceProvider)target).VerifyHash((byte[])hash, (string)algorithm, (byte[])signature);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool ValidateHandle(object target, object data, object signature)
		{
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
