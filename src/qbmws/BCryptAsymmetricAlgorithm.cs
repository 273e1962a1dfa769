using System;
using System.Security;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;

namespace qbmws
{
	/// <summary>
	/// Base of the public-key algorithms served by Windows CNG: one key of the algorithm that
	/// sccnb describes, held in a native key handle. Until a key is generated or imported, the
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

		protected BCryptAlgorithm sccnb
		{
			get { return algorithm; }
		}

		/// <summary>
		/// The key size in bits.
		/// </summary>
		public int KeySize
		{
			get { return algorithm.KeyInfo.KeySize.pnhiw; }
		}

		/// <summary>
		/// The object identifier of the keys of an ML parameter set.
		/// </summary>
		protected string teagg
		{
			get { return algorithm.AlgorithmName.Oid; }
		}

		protected BCryptNative.KeyHandle imidf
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
		protected bool gtmiu
		{
			get { return hasPrivateKey; }
		}

		/// <summary>
		/// Whether signatures with these parameters can be made and verified.
		/// </summary>
		public abstract bool hzdbd(SignatureParameters parameters);

		/// <summary>
		/// Whether data can be encrypted with these parameters; only keys that encrypt say so.
		/// </summary>
		public virtual bool vxosh(EncryptionParameters parameters)
		{
			return false;
		}

		/// <summary>
		/// Imports a private key structure; the key types that read one override this.
		/// </summary>
		public virtual void afhrg(PrivateKeyInfo privateKeyInfo)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Exports the key as a private key structure; the key types that write one override this.
		/// </summary>
		public virtual PrivateKeyInfo pfram(bool includePublicKey)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Imports a public key structure; the key types that read one override this.
		/// </summary>
		public virtual void tfpsu(PublicKeyInfo publicKey)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws once the instance is disposed.
		/// </summary>
		protected void mqvvl()
		{
			if (disposed)
				throw new ObjectDisposedException(GetType().FullName);
		}

		/// <summary>
		/// Whether there is a key.
		/// </summary>
		protected bool pcmow()
		{
			return key != null;
		}

		/// <summary>
		/// Generates a new key pair in place of the current key. The ML algorithms take their size
		/// from the parameter set, the others from the key size.
		/// </summary>
		protected virtual void mjjqb(object source = null)
		{
			BCryptNative.KeyHandle newKey;
			int length = algorithm.AlgorithmName.xaisc != null ? 0 : KeySize;
			BCryptNative.dsgku(BCryptNative.BCryptGenerateKeyPair(algorithm.AlgorithmHandle, out newKey, length, 0u));
			try
			{
				tdwzq(newKey, source);
				BCryptNative.dsgku(BCryptNative.BCryptFinalizeKeyPair(newKey, 0u));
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
		protected virtual void tdwzq(BCryptNative.KeyHandle hHandle, object source)
		{
		}

		/// <summary>
		/// The key blob of a key agreement peer's public key; by default the value is that blob
		/// already.
		/// </summary>
		protected virtual byte[] rgnmh(byte[] hashedValue)
		{
			return hashedValue;
		}

		/// <summary>
		/// Imports a key pair from a blob of the given name, or of the algorithm's private blob
		/// name when that is null.
		/// </summary>
		protected void ogygk(byte[] blob, string blobType)
		{
			SetKey(Import(blob, blobType ?? algorithm.KeyInfo.ImportPrivateKeyBlobId), true);
		}

		/// <summary>
		/// Imports a public key from a blob.
		/// </summary>
		protected void ryghe(byte[] blob)
		{
			SetKey(Import(blob, algorithm.KeyInfo.ImportPublicKeyBlobId), false);
		}

		/// <summary>
		/// Exports the key as a blob of the given name.
		/// </summary>
		protected byte[] drhgs(string blobType)
		{
			int length;
			BCryptNative.dsgku(BCryptNative.BCryptExportKey(imidf, IntPtr.Zero, blobType, null, 0, out length, 0u));
			byte[] blob = new byte[length];
			BCryptNative.dsgku(BCryptNative.BCryptExportKey(imidf, IntPtr.Zero, blobType, blob, blob.Length, out length, 0u));
			return Truncate(blob, length);
		}

		protected byte[] xxldp()
		{
			return drhgs(algorithm.KeyInfo.ExportPublicKeyBlobId);
		}

		protected byte[] eccav()
		{
			return drhgs(algorithm.KeyInfo.ExportPrivateKeyBlobId);
		}

		/// <summary>
		/// Signs a digest. PKCS#1 and PSS padding name the hash; PSS uses a salt as long as the
		/// digest. Other keys sign without padding.
		/// </summary>
		protected byte[] ncgka(byte[] digest, SignatureParameters parameters)
		{
			IntPtr paddingInfo;
			uint flags;
			using (CreatePadding(parameters, digest.Length, out paddingInfo, out flags))
			{
				int length;
				BCryptNative.dsgku(BCryptNative.BCryptSignHash(imidf, paddingInfo, digest, digest.Length, null, 0, out length, flags));
				byte[] signature = new byte[length];
				BCryptNative.dsgku(BCryptNative.BCryptSignHash(imidf, paddingInfo, digest, digest.Length, signature, signature.Length, out length, flags));
				return Truncate(signature, length);
			}
		}

		/// <summary>
		/// Verifies the signature of a digest, with the padding that ncgka uses.
		/// </summary>
		protected bool gwlph(byte[] digest, byte[] signature, SignatureParameters parameters)
		{
			IntPtr paddingInfo;
			uint flags;
			using (CreatePadding(parameters, digest.Length, out paddingInfo, out flags))
			{
				int status = BCryptNative.BCryptVerifySignature(imidf, paddingInfo, digest, digest.Length, signature, signature.Length, flags);
				if (status == BCryptNative.StatusInvalidSignature)
					return false;
				BCryptNative.dsgku(status);
				return true;
			}
		}

		protected byte[] zrafq(byte[] value, EncryptionParameters parameters)
		{
			return Crypt(value, parameters, true);
		}

		protected byte[] tynwt(byte[] encryptedValue, EncryptionParameters parameters)
		{
			return Crypt(encryptedValue, parameters, false);
		}

		/// <summary>
		/// The secret agreed with a peer, big-endian (Curve25519 keeps the little-endian order of
		/// its own encoding); null when the platform cannot give the secret as it is.
		/// </summary>
		protected byte[] difho(byte[] peerPublicKeyBlob)
		{
			using (BCryptNative.KeyHandle peer = Import(rgnmh(peerPublicKeyBlob), algorithm.KeyInfo.ImportPublicKeyBlobId))
			{
				BCryptNative.SecretHandle secret;
				BCryptNative.dsgku(BCryptNative.BCryptSecretAgreement(imidf, peer, out secret, 0u));
				using (secret)
				{
					int length;
					int status = BCryptNative.BCryptDeriveKey(secret, RawSecret, IntPtr.Zero, null, 0, out length, 0u);
					if (status == BCryptNative.StatusNotSupported)
						return null;
					BCryptNative.dsgku(status);
					byte[] agreed = new byte[length];
					BCryptNative.dsgku(BCryptNative.BCryptDeriveKey(secret, RawSecret, IntPtr.Zero, agreed, agreed.Length, out length, 0u));
					agreed = Truncate(agreed, length);
					if (algorithm.AlgorithmName.CurveName != "curve25519")
						Array.Reverse(agreed);
					return agreed;
				}
			}
		}

		/// <summary>
		/// The secret agreed with a peer as key material; null where difho gives null.
		/// </summary>
		protected KeyMaterialDeriver bdvit(byte[] peerPublicKeyBlob)
		{
			byte[] secret = difho(peerPublicKeyBlob);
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
			BCryptNative.dsgku(BCryptNative.BCryptImportKeyPair(algorithm.AlgorithmHandle, IntPtr.Zero, blobType, out imported, blob, blob.Length, 0u));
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
			switch (parameters.ypoyr)
			{
				case SignaturePaddingScheme.Pkcs1:
					Pkcs1PaddingInfo pkcs1 = new Pkcs1PaddingInfo(parameters.fxuml);
					paddingInfo = pkcs1;
					flags = BCryptNative.PadPkcs1;
					return pkcs1;
				case SignaturePaddingScheme.Pss:
					PssPaddingInfo pss = new PssPaddingInfo(parameters.fxuml, saltLength);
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
			using (OaepPaddingInfo oaep = parameters.PaddingScheme == EncryptionPaddingScheme.Oaep ? new OaepPaddingInfo(parameters.jldsp) : null)
			{
				IntPtr paddingInfo = oaep == null ? IntPtr.Zero : (IntPtr)oaep;
				uint flags = oaep == null ? BCryptNative.PadPkcs1 : BCryptNative.PadOaep;
				int length;
				BCryptNative.dsgku(encrypt
					? BCryptNative.BCryptEncrypt(imidf, input, input.Length, paddingInfo, null, 0, null, 0, out length, flags)
					: BCryptNative.BCryptDecrypt(imidf, input, input.Length, paddingInfo, null, 0, null, 0, out length, flags));
				byte[] output = new byte[length];
				BCryptNative.dsgku(encrypt
					? BCryptNative.BCryptEncrypt(imidf, input, input.Length, paddingInfo, null, 0, output, output.Length, out length, flags)
					: BCryptNative.BCryptDecrypt(imidf, input, input.Length, paddingInfo, null, 0, output, output.Length, out length, flags));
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
