using System.Security;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class mzihx : tznac, dnlkj, jebzq, luinx
    {
        public mzihx(BCryptAlgorithm factory)
            : base(factory)
        { }

        public override bool hzdbd(bgbqq parameters)
        {
            return false;
        }

        public virtual KeyMaterialDeriver tcxbi(byte[] peerPublicKeyBlob)
        {
            mqvvl();
            return bdvit(peerPublicKeyBlob);
        }

        public byte[] elmwf(byte[] peerPublicKeyBlob)
        {
            mqvvl();
            return difho(peerPublicKeyBlob);
        }

        /// <summary>
        /// The hash algorithm comes from the negotiated key exchange, and the byte order is
        /// reversed only for the "ecdh-sha2-curve25519" name.
        /// </summary>
        protected override byte[] rgnmh(byte[] hashedValue)
        {
            ywele hashingAlgorithmId = xwmvx.greed(sccnb.ComplexName.hbfvs);
            bool swapEndian = sccnb.ComplexName.nzjnh == "ecdh-sha2-curve25519";
            fktvt keyExchange = sccnb.KeyInfo.KeySize;
            return xwmvx.xbngf(hashedValue, hashingAlgorithmId, keyExchange.pkyjr, swapEndian);
        }
    }
}
