using System.Security;
using Rebex.Security.Cryptography;
namespace qbmws
{
    /// <summary>
    /// Shared base for keys that sign and verify through the native handle; each operation checks
    /// the instance state first.
    /// </summary>
    [SecuritySafeCritical]
    internal abstract class BCryptSigningAlgorithm : BCryptAsymmetricAlgorithm, ISigningKey, ICngKeyAlgorithm
    {
        protected BCryptSigningAlgorithm(BCryptAlgorithm factory)
            : base(factory)
        { }

        public virtual byte[] bjihc(byte[] digest, SignatureParameters parameters)
        {
            mqvvl();
            return ncgka(digest, parameters);
        }

        public virtual bool wsjyc(byte[] digest, byte[] signature, SignatureParameters parameters)
        {
            mqvvl();
            return gwlph(digest, signature, parameters);
        }
    }
}
