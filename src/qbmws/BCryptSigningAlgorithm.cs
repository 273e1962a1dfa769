/*
 * Abstract base that exposes a CNG key as a signing key: SignHash and VerifyHash check that the
 * object is not disposed, then pass the digest to the base's SignDigest and VerifyDigest.
 */
using System.Security;
using Rebex.Security.Cryptography;
namespace qbmws
{
    [SecuritySafeCritical]
    internal abstract class BCryptSigningAlgorithm : BCryptAsymmetricAlgorithm, ISigningKey, ICngKeyAlgorithm
    {
        protected BCryptSigningAlgorithm(BCryptAlgorithm factory)
            : base(factory)
        { }

        public virtual byte[] SignHash(byte[] digest, SignatureParameters parameters)
        {
            EnsureNotDisposed();
            return SignDigest(digest, parameters);
        }

        public virtual bool VerifyHash(byte[] digest, byte[] signature, SignatureParameters parameters)
        {
            EnsureNotDisposed();
            return VerifyDigest(digest, signature, parameters);
        }
    }
}
