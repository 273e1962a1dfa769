/*
 * ECDSA signing and verification of ready-made digests through the base class's unpadded signature
 * path.
 */
using System.Security;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class BCryptEcdsa : BCryptAsymmetricAlgorithm, ISigningKey, ICngKeyAlgorithm
    {
        public BCryptEcdsa(BCryptAlgorithm factory)
            : base(factory)
        { }

        public override bool IsSignatureSupported(SignatureParameters parameters)
        {
            EnsureNotDisposed();
            // Only unpadded signatures are allowed, and the combined MD5SHA1 hash is refused; any
            // other hash is accepted.
            return parameters.PaddingScheme == SignaturePaddingScheme.Default && parameters.HashAlgorithm != SignatureHashAlgorithm.MD5SHA1;
        }

        public virtual byte[] SignHash(byte[] digest, SignatureParameters parameters)
        {
            EnsureNotDisposed();
            // Default padding makes the base sign with no padding structure and no flags.
            return SignDigest(digest, parameters);
        }

        public virtual bool VerifyHash(byte[] digest, byte[] signature, SignatureParameters parameters)
        {
            EnsureNotDisposed();
            // An invalid signature gives false; other native failures throw.
            return VerifyDigest(digest, signature, parameters);
        }
    }
}
