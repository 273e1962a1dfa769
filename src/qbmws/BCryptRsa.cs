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

        /// <summary>
        /// PKCS#1-style padding takes any hash; the other accepted mode needs matching hashes for
        /// message and mask. MD5SHA1 is always rejected.
        /// </summary>
        public override bool hzdbd(SignatureParameters parameters)
        {
            switch (parameters.ypoyr)
            {
                case SignaturePaddingScheme.Pkcs1:
                    break;
                case SignaturePaddingScheme.Pss:
                    if (parameters.fxuml != parameters.vhkfh)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
            return parameters.fxuml != Rebex.Security.Certificates.SignatureHashAlgorithm.MD5SHA1;
        }

        /// <summary>
        /// Only parameter pairs whose two hash choices are equal are accepted.
        /// </summary>
        public override bool vxosh(EncryptionParameters parameters)
        {
            return parameters.jldsp == parameters.eoqbh;
        }

        public virtual byte[] lohcm(byte[] encryptedValue, EncryptionParameters parameters)
        {
            mqvvl();
            return tynwt(encryptedValue, parameters);
        }

        public virtual byte[] vdrek(byte[] value, EncryptionParameters parameters)
        {
            mqvvl();
            return zrafq(value, parameters);
        }
    }
}
