/*
 * Tells which DSA signatures are allowed; everything else comes from the BCryptSigningAlgorithm
 * base.
 */
using System.Security;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class BCryptDsa : BCryptSigningAlgorithm
    {
        public override bool IsSignatureSupported(SignatureParameters parameters)
        {
            if (parameters.PaddingScheme != SignaturePaddingScheme.Default)
            {
                return false;
            }
            switch (parameters.HashAlgorithm)
            {
                case SignatureHashAlgorithm.MD5:
                case SignatureHashAlgorithm.SHA1:
                case SignatureHashAlgorithm.MD4:
                    // MD5, SHA-1 and MD4 are allowed only up to 2048-bit keys, so a 3072-bit key
                    // rejects SHA-1 but accepts SHA-256. Any padding other than Default is refused
                    // before the hash is looked at.
                    return KeySize <= 2048;
                case SignatureHashAlgorithm.SHA256:
                case SignatureHashAlgorithm.SHA384:
                case SignatureHashAlgorithm.SHA512:
                    return true;
                default:
                    return false;
            }
        }

        public BCryptDsa(BCryptAlgorithm factory)
            : base(factory)
        {
        }
    }
}
