using System;
using System.Security;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace qbmws
{
	/// <summary>
	/// Base of the public-key algorithms served by Windows CNG: one key of the algorithm that
	/// Algorithm describes, held in a native key handle. Until a key is generated or imported, the
	/// operations that need one throw.
	/// </summary>
	[SecuritySafeCritical]
	internal abstract class BCryptAsymmetricAlgorithm : IDisposable
	{
		/// <summary>
		/// The blob name that gives an agreed secret as it is, in little-endian byte order.
		/// </summary>
		private const string RawSecret = "TRUNCATE";

		private readonly BCryptAlgorithm algorithm;
		private BCryptNative.KeyHandle key;
		private bool hasPrivateKey;
		private bool disposed;

		protected BCryptAsymmetricAlgorithm(BCryptAlgorithm algorithm)
		{
			if (algorithm == null)
				throw new ArgumentNullException("algorithm");
			this.algorithm = algorithm;
		}

		protected BCryptAlgorithm Algorithm
		{
			get { return algorithm; }
		}

		/// <summary>
		/// The key size in bits.
		/// </summary>
		public int KeySize
		{
			get { return algorithm.KeyInfo.KeySize.Bits; }
		}

		/// <summary>
		/// The object identifier of the keys of an ML parameter set.
		/// </summary>
		protected string Oid
		{
			get { return algorithm.AlgorithmName.Oid; }
		}

		protected BCryptNative.KeyHandle Key
		{
			get
			{
				if (key == null)
					throw new CryptographicException("No key has been generated or imported.");
				return key;
			}
		}

		/// <summary>
		/// Whether the key has its private part, so that private values can be exported.
		/// </summary>
		protected bool HasPrivateKey
		{
			get { return hasPrivateKey; }
		}

		/// <summary>
		/// Whether signatures with these parameters can be made and verified.
		/// </summary>
		public abstract bool IsSignatureSupported(SignatureParameters parameters);

		/// <summary>
		/// Whether data can be encrypted with these parameters; only keys that encrypt say so.
		/// </summary>
		public virtual bool IsEncryptionSupported(EncryptionParameters parameters)
		{
			return false;
		}

		/// <summary>
		/// Imports a private key structure; the key types that read one override this.
		/// </summary>
		public virtual void ImportPrivateKey(PrivateKeyInfo privateKeyInfo)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Exports the key as a private key structure; the key types that write one override this.
		/// </summary>
		public virtual PrivateKeyInfo ExportPrivateKey(bool includePublicKey)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Imports a public key structure; the key types that read one override this.
		/// </summary>
		public virtual void ImportPublicKey(PublicKeyInfo publicKey)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws once the instance is disposed.
		/// </summary>
		protected void EnsureNotDisposed()
		{
			if (disposed)
				throw new ObjectDisposedException(GetType().FullName);
		}

		/// <summary>
		/// Whether there is a key.
		/// </summary>
		protected bool HasKey()
		{
			return key != null;
		}

		/// <summary>
		/// Generates a new key pair in place of the current key. The ML algorithms take their size
		/// from the parameter set, the others from the key size.
		/// </summary>
		protected virtual void GenerateKey(object source = null)
		{
			BCryptNative.KeyHandle newKey;
			int length = algorithm.AlgorithmName.ParameterSetName != null ? 0 : KeySize;
			BCryptNative.CheckStatus(BCryptNative.BCryptGenerateKeyPair(algorithm.AlgorithmHandle, out newKey, length, 0u));
			try
			{
				SetKeyProperties(newKey, source);
				BCryptNative.CheckStatus(BCryptNative.BCryptFinalizeKeyPair(newKey, 0u));
			}
			catch
			{
				newKey.Dispose();
				throw;
			}
			SetKey(newKey, true);
		}

		/// <summary>
		/// Sets properties on a generated key before it is finalized; by default none.
		/// </summary>
		protected virtual void SetKeyProperties(BCryptNative.KeyHandle hHandle, object source)
		{
		}

		/// <summary>
		/// The key blob of a key agreement peer's public key; by default the value is that blob
		/// already.
		/// </summary>
		protected virtual byte[] GetPeerPublicKeyBlob(byte[] peerPublicKey)
		{
			return peerPublicKey;
		}

		/// <summary>
		/// Imports a key pair from a blob of the given name, or of the algorithm's private blob
		/// name when that is null.
		/// </summary>
		protected void ImportPrivateBlob(byte[] blob, string blobType)
		{
			SetKey(Import(blob, blobType ?? algorithm.KeyInfo.ImportPrivateKeyBlobId), true);
		}

		/// <summary>
		/// Imports a public key from a blob.
		/// </summary>
		protected void ImportPublicBlob(byte[] blob)
		{
			SetKey(Import(blob, algorithm.KeyInfo.ImportPublicKeyBlobId), false);
		}

		/// <summary>
		/// Exports the key as a blob of the given name.
		/// </summary>
		protected byte[] ExportBlob(string blobType)
		{
			int length;
			BCryptNative.CheckStatus(BCryptNative.BCryptExportKey(Key, IntPtr.Zero, blobType, null, 0, out length, 0u));
			byte[] blob = new byte[length];
			BCryptNative.CheckStatus(BCryptNative.BCryptExportKey(Key, IntPtr.Zero, blobType, blob, blob.Length, out length, 0u));
			return Truncate(blob, length);
		}

		protected byte[] ExportPublicBlob()
		{
			return ExportBlob(algorithm.KeyInfo.ExportPublicKeyBlobId);
		}

		protected byte[] ExportPrivateBlob()
		{
			return ExportBlob(algorithm.KeyInfo.ExportPrivateKeyBlobId);
		}

		/// <summary>
		/// Signs a digest. PKCS#1 and PSS padding name the hash; PSS uses a salt as long as the
		/// digest. Other keys sign without padding.
		/// </summary>
		protected byte[] SignDigest(byte[] digest, SignatureParameters parameters)
		{
			IntPtr paddingInfo;
			uint flags;
			using (CreatePadding(parameters, digest.Length, out paddingInfo, out flags))
			{
				int length;
				BCryptNative.CheckStatus(BCryptNative.BCryptSignHash(Key, paddingInfo, digest, digest.Length, null, 0, out length, flags));
				byte[] signature = new byte[length];
				BCryptNative.CheckStatus(BCryptNative.BCryptSignHash(Key, paddingInfo, digest, digest.Length, signature, signature.Length, out length, flags));
				return Truncate(signature, length);
			}
		}

		/// <summary>
		/// Verifies the signature of a digest, with the padding that SignDigest uses.
		/// </summary>
		protected bool VerifyDigest(byte[] digest, byte[] signature, SignatureParameters parameters)
		{
			IntPtr paddingInfo;
			uint flags;
			using (CreatePadding(parameters, digest.Length, out paddingInfo, out flags))
			{
				int status = BCryptNative.BCryptVerifySignature(Key, paddingInfo, digest, digest.Length, signature, signature.Length, flags);
				if (status == BCryptNative.StatusInvalidSignature)
					return false;
				BCryptNative.CheckStatus(status);
				return true;
			}
		}

		protected byte[] EncryptValue(byte[] value, EncryptionParameters parameters)
		{
			return Crypt(value, parameters, true);
		}

		protected byte[] DecryptValue(byte[] encryptedValue, EncryptionParameters parameters)
		{
			return Crypt(encryptedValue, parameters, false);
		}

		/// <summary>
		/// The secret agreed with a peer, big-endian (Curve25519 keeps the little-endian order of
		/// its own encoding); null when the platform cannot give the secret as it is.
		/// </summary>
		protected byte[] GetAgreedSecret(byte[] peerPublicKeyBlob)
		{
			using (BCryptNative.KeyHandle peer = Import(GetPeerPublicKeyBlob(peerPublicKeyBlob), algorithm.KeyInfo.ImportPublicKeyBlobId))
			{
				BCryptNative.SecretHandle secret;
				BCryptNative.CheckStatus(BCryptNative.BCryptSecretAgreement(Key, peer, out secret, 0u));
				using (secret)
				{
					int length;
					int status = BCryptNative.BCryptDeriveKey(secret, RawSecret, IntPtr.Zero, null, 0, out length, 0u);
					if (status == BCryptNative.StatusNotSupported)
						return null;
					BCryptNative.CheckStatus(status);
					byte[] agreed = new byte[length];
					BCryptNative.CheckStatus(BCryptNative.BCryptDeriveKey(secret, RawSecret, IntPtr.Zero, agreed, agreed.Length, out length, 0u));
					agreed = Truncate(agreed, length);
					if (algorithm.AlgorithmName.CurveName != "curve25519")
						Array.Reverse(agreed);
					return agreed;
				}
			}
		}

		/// <summary>
		/// The secret agreed with a peer as key material; null where GetAgreedSecret gives null.
		/// </summary>
		protected KeyMaterialDeriver GetAgreedKeyMaterial(byte[] peerPublicKeyBlob)
		{
			byte[] secret = GetAgreedSecret(peerPublicKeyBlob);
			return secret == null ? null : new KeyMaterialDeriver(secret);
		}

		public void Dispose()
		{
			if (!disposed)
			{
				if (key != null)
					key.Dispose();
				key = null;
				disposed = true;
			}
		}

		private BCryptNative.KeyHandle Import(byte[] blob, string blobType)
		{
			BCryptNative.KeyHandle imported;
			BCryptNative.CheckStatus(BCryptNative.BCryptImportKeyPair(algorithm.AlgorithmHandle, IntPtr.Zero, blobType, out imported, blob, blob.Length, 0u));
			return imported;
		}

		private void SetKey(BCryptNative.KeyHandle newKey, bool hasPrivate)
		{
			if (key != null)
				key.Dispose();
			key = newKey;
			hasPrivateKey = hasPrivate;
		}

		/// <summary>
		/// The padding structure of a signature and its flag, or none (null) for no padding.
		/// </summary>
		private static IDisposable CreatePadding(SignatureParameters parameters, int saltLength, out IntPtr paddingInfo, out uint flags)
		{
			switch (parameters.PaddingScheme)
			{
				case SignaturePaddingScheme.Pkcs1:
					Pkcs1PaddingInfo pkcs1 = new Pkcs1PaddingInfo(parameters.HashAlgorithm);
					paddingInfo = pkcs1;
					flags = BCryptNative.PadPkcs1;
					return pkcs1;
				case SignaturePaddingScheme.Pss:
					PssPaddingInfo pss = new PssPaddingInfo(parameters.HashAlgorithm, saltLength);
					paddingInfo = pss;
					flags = BCryptNative.PadPss;
					return pss;
				default:
					paddingInfo = IntPtr.Zero;
					flags = 0u;
					return null;
			}
		}

		/// <summary>
		/// Encrypts or decrypts with OAEP padding (with the label hash) or else PKCS#1 padding.
		/// </summary>
		private byte[] Crypt(byte[] input, EncryptionParameters parameters, bool encrypt)
		{
			using (OaepPaddingInfo oaep = parameters.PaddingScheme == EncryptionPaddingScheme.Oaep ? new OaepPaddingInfo(parameters.HashAlgorithm) : null)
			{
				IntPtr paddingInfo = oaep == null ? IntPtr.Zero : (IntPtr)oaep;
				uint flags = oaep == null ? BCryptNative.PadPkcs1 : BCryptNative.PadOaep;
				int length;
				BCryptNative.CheckStatus(encrypt
					? BCryptNative.BCryptEncrypt(Key, input, input.Length, paddingInfo, null, 0, null, 0, out length, flags)
					: BCryptNative.BCryptDecrypt(Key, input, input.Length, paddingInfo, null, 0, null, 0, out length, flags));
				byte[] output = new byte[length];
				BCryptNative.CheckStatus(encrypt
					? BCryptNative.BCryptEncrypt(Key, input, input.Length, paddingInfo, null, 0, output, output.Length, out length, flags)
					: BCryptNative.BCryptDecrypt(Key, input, input.Length, paddingInfo, null, 0, output, output.Length, out length, flags));
				return Truncate(output, length);
			}
		}

		private static byte[] Truncate(byte[] data, int length)
		{
			if (length == data.Length)
				return data;
			byte[] result = new byte[length];
			Array.Copy(data, result, length);
			return result;
		}
	}
}
