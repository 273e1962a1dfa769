/*
 * ML-DSA signing and key handling for one parameter set, taken from the algorithm the instance is
 * built with. A private key is imported from its seed when the key structure has one, and from the
 * expanded key otherwise. isSeedPreferred records whether the seed can also be exported, and
 * generating a key sets it too. Export always writes the expanded key and adds the seed only when
 * that flag is set.
 */
using System.Security;
using System.Text;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class BCryptMlDsa : BCryptAsymmetricAlgorithm, IMlDsaKey, ICngKeyAlgorithm
    {
        private readonly string parameterSetName;
        /// <summary>
        /// False until a seed import or a key generation; it decides whether ExportPrivateKey asks
        /// the provider for the seed blob.
        /// </summary>
        private bool isSeedPreferred;
        public BCryptMlDsa(BCryptAlgorithm factory)
            : base(factory)
        {
            parameterSetName = factory.AlgorithmName.ParameterSetName;
        }
        public override bool IsSignatureSupported(SignatureParameters parameters)
        {
            EnsureNotDisposed();
            return parameters.PaddingScheme == SignaturePaddingScheme.Default && parameters.HashAlgorithm != SignatureHashAlgorithm.Unsupported;
        }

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

        public override void ImportPrivateKey(PrivateKeyInfo privateKeyInfo)
        {
            EnsureNotDisposed();
            byte[] seed = privateKeyInfo.GetSeed();
            if (seed != null)
            {
                // The seed and expanded-key blobs are built with different leading numbers and
                // blob names, and each export reads its blob with the same number it was built
                // with.
                byte[] blob = MlKeyBlob.Build(1397969732, parameterSetName, seed);
                ImportPrivateBlob(blob, "PQDSAPRIVATESEEDBLOB");
                isSeedPreferred = true;
            }
            else
            {
                byte[] expandedKey = privateKeyInfo.GetExpandedKey();
                byte[] blob2 = MlKeyBlob.Build(1263752004, parameterSetName, expandedKey);
                ImportPrivateBlob(blob2, "PQDSAPRIVATEBLOB");
            }
        }

        public override PrivateKeyInfo ExportPrivateKey(bool includePublicKey)
        {
            EnsureNotDisposed();
            // The expanded key is exported in every case, so the resulting structure always holds
            // it.
            byte[] blob = ExportBlob("PQDSAPRIVATEBLOB");
            byte[] privateKey = MlKeyBlob.ReadKey(1263752004, parameterSetName, blob);
            AlgorithmIdentifier algorithm = AlgorithmIdentifier.FromOid(Oid);
            MlDsaPrivateKey privateKeyOneAsymmetricKey;
            if (isSeedPreferred)
            {
                byte[] seedBlob = ExportBlob("PQDSAPRIVATESEEDBLOB");
                byte[] seed = MlKeyBlob.ReadKey(1397969732, parameterSetName, seedBlob);
                privateKeyOneAsymmetricKey = new MlDsaPrivateKey(Oid, seed, privateKey);
            }
            else
            {
                privateKeyOneAsymmetricKey = new MlDsaPrivateKey(Oid, null, privateKey);
            }
            return new PrivateKeyInfo(privateKeyOneAsymmetricKey, null, algorithm);
        }

        protected override void GenerateKey(object source = null)
        {
            base.GenerateKey(source);
            isSeedPreferred = true;
        }

        [SecuritySafeCritical]
        protected override void SetKeyProperties(BCryptNative.KeyHandle hHandle, object source)
        {
            // The provider takes the parameter set name as a NUL-terminated UTF-16 string. It is
            // set before the key is finalized, and the base passes a key length of 0 for
            // parameter-set algorithms.
            byte[] bytes = Encoding.Unicode.GetBytes(Algorithm.AlgorithmName.ParameterSetName + "\0");
            BCryptNative.CheckStatus(BCryptNative.BCryptSetProperty(hHandle, "ParameterSetName", bytes, bytes.Length, 0u));
        }
    }
}
