using System.Security;
using Rebex.Security.Cryptography;
namespace qbmws
{
    /// <summary>
    /// Shared base for keys that sign and verify through the native handle; each operation checks
    /// the instance state first.
    /// </summary>
    [SecuritySafeCritical]
    internal abstract class wsrce : tznac, xzzbg, luinx
    {
        protected wsrce(BCryptAlgorithm factory)
            : base(factory)
        { }

        public virtual byte[] bjihc(byte[] digest, bgbqq parameters)
        {
            mqvvl();
            return ncgka(digest, parameters);
        }

        public virtual bool wsjyc(byte[] digest, byte[] signature, bgbqq parameters)
        {
            mqvvl();
            return gwlph(digest, signature, parameters);
        }
    }
}
