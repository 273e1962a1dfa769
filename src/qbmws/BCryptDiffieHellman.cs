/*
 * Diffie-Hellman key agreement over the native key kept by the base class. ImportParameters either
 * imports a private or public key or generates one on given domain parameters, and
 * ExportParameters generates a key when none exists. After each of these, the prime is read back
 * from the exported public blob and cached. Both agreement methods check the peer value against
 * that prime, and the peer value is then wrapped into a blob that carries this key's parameters.
 */
using System;
using System.Numerics;
using System.Security;
using System.Security.Cryptography;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class BCryptDiffieHellman : BCryptAsymmetricAlgorithm, IKeyMaterialAgreement, ISecretAgreement, IDiffieHellmanKey
    {
        /// <summary>
        /// Set by CachePrime and null until then; it is passed as is to the peer value check.
        /// </summary>
        private BigInteger? primeModulus;

        public BCryptDiffieHellman(BCryptAlgorithm factory)
            : base(factory)
        {
        }

        private void CachePrime()
        {
            DiffieHellmanParameters diffieHellmanParameters = DiffieHellmanBlob.ReadParameters(ExportPublicBlob());
            // P is read as an unsigned big-endian number, so the bytes 0x01 0x00 give 256, and a
            // set top bit never makes it negative.
            primeModulus = new BigInteger(diffieHellmanParameters.P, true, true);
        }

        protected override void GenerateKey(object source = null)
        {
            base.GenerateKey(source);
            CachePrime();
        }

        public override bool IsSignatureSupported(SignatureParameters parameters)
        {
            return false;
        }

        public byte[] GetPublicValue()
        {
            return DiffieHellmanBlob.ReadPublicValue(ExportPublicBlob());
        }

        public virtual KeyMaterialDeriver AgreeKeyMaterial(byte[] peerPublicKeyBlob)
        {
            EnsureNotDisposed();
            // The peer value is read the same unsigned big-endian way as the prime. The secret
            // handed on here keeps any leading zero bytes, unlike the one AgreeSecret returns.
            DiffieHellmanValidation.CheckPublicValue(new BigInteger(peerPublicKeyBlob, true, true), primeModulus);
            return GetAgreedKeyMaterial(peerPublicKeyBlob);
        }

        public byte[] AgreeSecret(byte[] peerPublicKeyBlob)
        {
            EnsureNotDisposed();
            DiffieHellmanValidation.CheckPublicValue(new BigInteger(peerPublicKeyBlob, true, true), primeModulus);
            byte[] agreement = GetAgreedSecret(peerPublicKeyBlob);
            if (agreement == null)
            {
                return null;
            }
            return BigEndianNumber.TrimLeadingZeros(agreement);
        }

        public void ImportParameters(DiffieHellmanParameters privateKey)
        {
            if (privateKey.X != null && privateKey.X.Length != 0)
            {
                // A non-empty X wins over Y. Because the type argument is null, the private blob
                // is imported under the algorithm's default private blob name.
                byte[] blob = DiffieHellmanBlob.ToBlob(privateKey, includePrivateValue: true, isPublic: true);
                ImportPrivateBlob(blob, null);
                CachePrime();
            }
            else if (privateKey.Y != null && privateKey.Y.Length != 0)
            {
                byte[] blob2 = DiffieHellmanBlob.ToBlob(privateKey, includePrivateValue: false, isPublic: true);
                ImportPublicBlob(blob2);
                CachePrime();
            }
            else
            {
                // With neither value, a new pair is generated on privateKey's domain parameters,
                // which SetKeyProperties sets before finalizing; the GenerateKey override then
                // caches the prime.
                GenerateKey(privateKey);
            }
        }

        public override void ImportPublicKey(PublicKeyInfo publicKey)
        {
            EnsureNotDisposed();
            throw new NotSupportedException();
        }

        public DiffieHellmanParameters ExportParameters(bool includePrivateValue)
        {
            EnsureNotDisposed();
            if (!HasKey())
            {
                GenerateKey();
            }
            if (!includePrivateValue || !HasPrivateKey)
            {
                return DiffieHellmanBlob.ReadParameters(ExportPublicBlob());
            }
            return DiffieHellmanBlob.ReadPrivateParameters(ExportPrivateBlob());
        }

        [SecuritySafeCritical]
        protected override void SetKeyProperties(BCryptNative.KeyHandle hHandle, object source)
        {
            if (source is DiffieHellmanParameters)
            {
                // Only the domain parameters go into this blob. With any other source, including
                // null from ExportParameters, no property is set and the pair comes from the key
                // size alone.
                byte[] parameters = DiffieHellmanBlob.ToBlob((DiffieHellmanParameters)source, includePrivateValue: false, isPublic: false);
                BCryptNative.CheckStatus(BCryptNative.BCryptSetProperty(hHandle, "DHParameters", parameters, parameters.Length, 0u));
            }
        }

        protected override byte[] GetPeerPublicKeyBlob(byte[] peerPublicKey)
        {
            // The peer's value replaces Y in this key's own parameters, so the peer blob carries
            // this key's prime and generator. This needs a key to exist already.
            DiffieHellmanParameters diffieHellmanParameters = DiffieHellmanBlob.ReadParameters(ExportPublicBlob());
            diffieHellmanParameters.Y = peerPublicKey;
            return DiffieHellmanBlob.ToBlob(diffieHellmanParameters, includePrivateValue: false, isPublic: true);
        }
    }
}
