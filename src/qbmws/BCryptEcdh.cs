using System.Security;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class BCryptEcdh : BCryptAsymmetricAlgorithm, IKeyMaterialAgreement, ISecretAgreement, ICngKeyAlgorithm
    {
        public BCryptEcdh(BCryptAlgorithm factory)
            : base(factory)
        { }

        public override bool hzdbd(SignatureParameters parameters)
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
            KeyBlobFamily hashingAlgorithmId = EccPeerBlob.greed(sccnb.ComplexName.hbfvs);
            bool swapEndian = sccnb.ComplexName.nzjnh == "ecdh-sha2-curve25519";
            BCryptKeySize keyExchange = sccnb.KeyInfo.KeySize;
            return EccPeerBlob.xbngf(hashedValue, hashingAlgorithmId, keyExchange.pkyjr, swapEndian);
        }
    }
}
