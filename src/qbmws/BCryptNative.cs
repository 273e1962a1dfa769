using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32.SafeHandles;
using qbmws;

/// <summary>
/// The Windows CNG (bcrypt.dll) imports with their structures and handles, in the global namespace
/// where the files that alias it look for it. All calls return an NTSTATUS that CheckStatus turns into an
/// exception.
/// </summary>
internal static class BCryptNative
{
	private const string BCrypt = "bcrypt.dll";

	/// <summary>
	/// NTSTATUS of a signature that does not match.
	/// </summary>
	public const int StatusInvalidSignature = unchecked((int)0xC000A000);

	/// <summary>
	/// NTSTATUS of a request the provider does not support.
	/// </summary>
	public const int StatusNotSupported = unchecked((int)0xC00000BB);

	public const uint PadPkcs1 = 0x2;
	public const uint PadOaep = 0x4;
	public const uint PadPss = 0x8;

	/// <summary>
	/// Throws for any status other than success.
	/// </summary>
	public static void CheckStatus(int status)
	{
		if (status != 0)
			throw new CryptographicException(status);
	}

	/// <summary>
	/// BCryptBuffer buffer types: the key derivation parameters (0 to 7) and the PKCS#8
	/// parameters (41 and up).
	/// </summary>
	internal enum BCryptBufferType
	{
		KdfHashAlgorithm = 0,
		KdfSecretPrepend = 1,
		KdfSecretAppend = 2,
		KdfHmacKey = 3,
		KdfTlsPrfLabel = 4,
		KdfTlsPrfSeed = 5,
		KdfTlsPrfProtocol = 7,
		PkcsAlgorithmOid = 41,
		PkcsAlgorithmParameters = 42,
		PkcsKeyName = 45,
		PkcsSecret = 46,
	}

	/// <summary>
	/// BCryptBuffer: data length, buffer type and data pointer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BCryptBuffer
	{
		public int BufferLength;
		public BCryptBufferType BufferType;
		public IntPtr Buffer;
	}

	/// <summary>
	/// BCryptBufferDesc: version, number of buffers and a pointer to the first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BCryptBufferDesc
	{
		public uint Version;
		public int BufferCount;
		public IntPtr Buffers;
	}

	/// <summary>
	/// BCRYPT_PKCS1_PADDING_INFO: the hash algorithm name.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BCryptPkcs1PaddingInfo
	{
		public IntPtr AlgorithmId;
	}

	/// <summary>
	/// BCRYPT_PSS_PADDING_INFO: the hash algorithm name and the salt length.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BCryptPssPaddingInfo
	{
		public IntPtr AlgorithmId;
		public int SaltLength;
	}

	/// <summary>
	/// BCRYPT_OAEP_PADDING_INFO: the hash algorithm name and the label with its length.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BCryptOaepPaddingInfo
	{
		public IntPtr AlgorithmId;
		public IntPtr Label;
		public int LabelLength;
	}

	/// <summary>
	/// Owns a block of unmanaged memory from Marshal.AllocHGlobal (or StringToHGlobalUni) and
	/// frees it once.
	/// </summary>
	internal sealed class HGlobalHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public HGlobalHandle(IntPtr memory)
			: base(true)
		{
			SetHandle(memory);
		}

		protected override bool ReleaseHandle()
		{
			Marshal.FreeHGlobal(handle);
			return true;
		}
	}

	/// <summary>
	/// A key handle (BCRYPT_KEY_HANDLE).
	/// </summary>
	internal sealed class KeyHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public KeyHandle()
			: base(true)
		{
		}

		protected override bool ReleaseHandle()
		{
			return BCryptDestroyKey(handle) == 0;
		}
	}

	/// <summary>
	/// An agreed secret handle (BCRYPT_SECRET_HANDLE).
	/// </summary>
	internal sealed class SecretHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public SecretHandle()
			: base(true)
		{
		}

		protected override bool ReleaseHandle()
		{
			return BCryptDestroySecret(handle) == 0;
		}
	}

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern int BCryptOpenAlgorithmProvider(out IntPtr phAlgorithm, string pszAlgId, string pszImplementation, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern int BCryptCloseAlgorithmProvider(IntPtr hAlgorithm, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern int BCryptSetProperty(SafeHandle hObject, string pszProperty, byte[] pbInput, int cbInput, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern int BCryptGenerateKeyPair(BCryptAlgorithmHandle hAlgorithm, out KeyHandle phKey, int dwLength, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern int BCryptFinalizeKeyPair(KeyHandle hKey, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern int BCryptImportKeyPair(BCryptAlgorithmHandle hAlgorithm, IntPtr hImportKey, string pszBlobType, out KeyHandle phKey, byte[] pbInput, int cbInput, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern int BCryptExportKey(KeyHandle hKey, IntPtr hExportKey, string pszBlobType, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	private static extern int BCryptDestroyKey(IntPtr hKey);

	[DllImport(BCrypt)]
	public static extern int BCryptSignHash(KeyHandle hKey, IntPtr pPaddingInfo, byte[] pbInput, int cbInput, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern int BCryptVerifySignature(KeyHandle hKey, IntPtr pPaddingInfo, byte[] pbHash, int cbHash, byte[] pbSignature, int cbSignature, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern int BCryptEncrypt(KeyHandle hKey, byte[] pbInput, int cbInput, IntPtr pPaddingInfo, byte[] pbIV, int cbIV, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern int BCryptDecrypt(KeyHandle hKey, byte[] pbInput, int cbInput, IntPtr pPaddingInfo, byte[] pbIV, int cbIV, byte[] pbOutput, int cbOutput, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern int BCryptSecretAgreement(KeyHandle hPrivKey, KeyHandle hPubKey, out SecretHandle phAgreedSecret, uint dwFlags);

	[DllImport(BCrypt, CharSet = CharSet.Unicode)]
	public static extern int BCryptDeriveKey(SecretHandle hSharedSecret, string pwszKDF, IntPtr pParameterList, byte[] pbDerivedKey, int cbDerivedKey, out int pcbResult, uint dwFlags);

	[DllImport(BCrypt)]
	private static extern int BCryptDestroySecret(IntPtr hSecret);

	[DllImport(BCrypt)]
	public static extern int BCryptEncapsulate(KeyHandle hKey, byte[] pbSecretKey, int cbSecretKey, out int pcbSecretKey, byte[] pbCipherText, int cbCipherText, out int pcbCipherText, uint dwFlags);

	[DllImport(BCrypt)]
	public static extern int BCryptDecapsulate(KeyHandle hKey, byte[] pbCipherText, int cbCipherText, byte[] pbSecretKey, int cbSecretKey, out int pcbSecretKey, uint dwFlags);
}
