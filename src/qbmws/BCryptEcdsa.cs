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

        /// <summary>
        /// Accepts one padding mode with any hash except the combined MD5SHA1 form.
        /// </summary>
        public override bool hzdbd(SignatureParameters parameters)
        {
            mqvvl();
            return parameters.ypoyr == SignaturePaddingScheme.Default && parameters.fxuml != SignatureHashAlgorithm.MD5SHA1;
        }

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
