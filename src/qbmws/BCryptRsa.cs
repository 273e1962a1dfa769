/*
 * Adds capability checks and encryption entry points to the CNG signing base. Each public
 * operation checks for disposal before passing on to the base's value methods.
 */
using System.Security;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class BCryptRsa : BCryptSigningAlgorithm, IEncryptingKey
    {
        public BCryptRsa(BCryptAlgorithm factory)
            : base(factory)
        { }

        public override bool IsSignatureSupported(SignatureParameters parameters)
        {
            // PKCS#1 passes straight on, and PSS passes only when the mask hash equals the message
            // hash; any other scheme is refused.
            switch (parameters.PaddingScheme)
            {
                case SignaturePaddingScheme.Pkcs1:
                    break;
                case SignaturePaddingScheme.Pss:
                    if (parameters.HashAlgorithm != parameters.MaskHashAlgorithm)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            // Both accepted schemes still refuse the combined MD5SHA1 hash.
            return parameters.HashAlgorithm != Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1;
        }

        public override bool IsEncryptionSupported(EncryptionParameters parameters)
        {
            // Only the hash pairing is checked here: the message hash and the mask hash must
            // match.
            return parameters.HashAlgorithm == parameters.MaskHashAlgorithm;
        }

        public virtual byte[] Decrypt(byte[] encryptedValue, EncryptionParameters parameters)
        {
            EnsureNotDisposed();
            return DecryptValue(encryptedValue, parameters);
        }

        public virtual byte[] Encrypt(byte[] value, EncryptionParameters parameters)
        {
            EnsureNotDisposed();
            return EncryptValue(value, parameters);
        }
    }
}
