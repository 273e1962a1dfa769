/*
 * ECDH key agreement on the CNG key kept by the base class. A raw peer public key is turned into a
 * key blob of this key's curve before the native agreement, and the result is handed back either
 * as a secret or as key material.
 */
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

        public override bool IsSignatureSupported(SignatureParameters parameters)
        {
            return false;
        }

        public virtual KeyMaterialDeriver AgreeKeyMaterial(byte[] peerPublicKeyBlob)
        {
            EnsureNotDisposed();
            return GetAgreedKeyMaterial(peerPublicKeyBlob);
        }

        public byte[] AgreeSecret(byte[] peerPublicKeyBlob)
        {
            EnsureNotDisposed();
            // Null when the platform cannot give the raw secret.
            return GetAgreedSecret(peerPublicKeyBlob);
        }

        /// <summary>
        /// The blob family and coordinate length come from this key's algorithm, and the byte
        /// order is reversed only for the "ecdh-sha2-curve25519" name.
        /// </summary>
        protected override byte[] GetPeerPublicKeyBlob(byte[] peerPublicKey)
        {
            KeyBlobFamily family = EccPeerBlob.GetPeerFamily(Algorithm.ComplexName.Family);
            bool swapEndian = Algorithm.ComplexName.Name == "ecdh-sha2-curve25519";
            // ByteLength rounds bits up to whole bytes, so a 521-bit key gives (521 + 7) / 8 = 66
            // bytes per coordinate.
            BCryptKeySize keySize = Algorithm.KeyInfo.KeySize;
            return EccPeerBlob.Build(peerPublicKey, family, keySize.ByteLength, swapEndian);
        }
    }
}
