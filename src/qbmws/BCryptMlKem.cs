/*
 * Wraps a CNG key for key encapsulation. Encapsulate makes a ciphertext and a shared secret from
 * the key, and Decapsulate recovers the shared secret from a ciphertext. Both make one CNG call
 * with null buffers to learn the output sizes, then a second call into arrays of those sizes.
 * SetKeyProperties tags a key handle with the parameter set name, while signing and private key
 * import or export are refused.
 */
using System;
using System.Security;
using System.Text;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class BCryptMlKem : BCryptAsymmetricAlgorithm, IKeyEncapsulation, ICngKeyAlgorithm
    {
        public BCryptMlKem(BCryptAlgorithm factory)
            : base(factory)
        {
        }

        public override bool IsSignatureSupported(SignatureParameters parameters)
        {
            // No signature parameters are ever accepted, so this key offers no signing.
            return false;
        }

        public override void ImportPrivateKey(PrivateKeyInfo privateKeyInfo)
        {
            throw new NotSupportedException();
        }

        public override PrivateKeyInfo ExportPrivateKey(bool includePublicKey)
        {
            throw new NotSupportedException();
        }

        [SecuritySafeCritical]
        protected override void SetKeyProperties(BCryptNative.KeyHandle hHandle, object source)
        {
            // CNG takes the value as a null-terminated UTF-16 string, so the terminator is
            // appended before encoding; a name of n characters gives 2n + 2 bytes.
            byte[] bytes = Encoding.Unicode.GetBytes(Algorithm.AlgorithmName.ParameterSetName + "\0");
            BCryptNative.CheckStatus(BCryptNative.BCryptSetProperty(hHandle, "ParameterSetName", bytes, bytes.Length, 0u));
        }

        [SecuritySafeCritical]
        public void Encapsulate(out byte[] ciphertext, out byte[] sharedSecret)
        {
            int pcbResult = 0;
            int pcbCipherText = 0;
            // With null buffers and zero lengths, this call only reports the shared secret and
            // ciphertext sizes; CheckStatus throws on any nonzero status.
            BCryptNative.CheckStatus(BCryptNative.BCryptEncapsulate(Key, null, 0, out pcbResult, null, 0, out pcbCipherText, 0u));
            sharedSecret = new byte[pcbResult];
            ciphertext = new byte[pcbCipherText];
            // The arrays are sized from the first call, and this call fills them.
            BCryptNative.CheckStatus(BCryptNative.BCryptEncapsulate(Key, sharedSecret, pcbResult, out pcbResult, ciphertext, pcbCipherText, out pcbCipherText, 0u));
        }

        /// <summary>
        /// Same two-call pattern: query the secret length, then decapsulate into an sharedSecret of that
        /// size. A null ciphertext throws on Length.
        /// </summary>
        [SecuritySafeCritical]
        public byte[] Decapsulate(byte[] ciphertext)
        {
            int pcbResult = 0;
            BCryptNative.CheckStatus(BCryptNative.BCryptDecapsulate(Key, ciphertext, ciphertext.Length, null, 0, out pcbResult, 0u));
            byte[] sharedSecret = new byte[pcbResult];
            BCryptNative.CheckStatus(BCryptNative.BCryptDecapsulate(Key, ciphertext, ciphertext.Length, sharedSecret, pcbResult, out pcbResult, 0u));
            return sharedSecret;
        }
    }
}
