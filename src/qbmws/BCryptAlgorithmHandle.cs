using System;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace qbmws
{
	/// <summary>
	/// An open CNG algorithm provider (BCRYPT_ALG_HANDLE). A curve chosen by name is set on the
	/// provider when it is opened, so every key made through it lies on that curve.
	/// </summary>
	internal sealed class BCryptAlgorithmHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public BCryptAlgorithmHandle(BCryptAlgorithmName algorithmName)
			: base(true)
		{
			IntPtr algorithm;
			BCryptNative.CheckStatus(BCryptNative.BCryptOpenAlgorithmProvider(out algorithm, algorithmName.Id, null, 0u));
			SetHandle(algorithm);
			if (algorithmName.CurveName != null)
			{
				byte[] curve = Encoding.Unicode.GetBytes(algorithmName.CurveName + "\0");
				BCryptNative.CheckStatus(BCryptNative.BCryptSetProperty(this, "ECCCurveName", curve, curve.Length, 0u));
			}
		}

		protected override bool ReleaseHandle()
		{
			return BCryptNative.BCryptCloseAlgorithmProvider(handle, 0u) == 0;
		}
	}
}
