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
        private bool isSeedPreferred;
        public BCryptMlDsa(BCryptAlgorithm factory)
            : base(factory)
        {
            parameterSetName = factory.AlgorithmName.xaisc;
        }
        public override bool hzdbd(SignatureParameters parameters)
        {
            mqvvl();
            return parameters.ypoyr == SignaturePaddingScheme.Default && parameters.fxuml != SignatureHashAlgorithm.Unsupported;
        }

        public virtual byte[] huknr(byte[] digest, SignatureParameters parameters)
        {
            mqvvl();
            return ncgka(digest, parameters);
        }

        public virtual bool agmft(byte[] digest, byte[] signature, SignatureParameters parameters)
        {
            mqvvl();
            return gwlph(digest, signature, parameters);
        }

        /// <summary>
        /// A seed, when present, is imported in preference and marked as preferred; otherwise the
        /// expanded private key is imported.
        /// </summary>
        public override void afhrg(PrivateKeyInfo privateKeyInfo)
        {
            mqvvl();
            byte[] array = privateKeyInfo.iswgv();
            if (array != null)
            {
                byte[] blob = MlKeyBlob.jyyln(1397969732, parameterSetName, array);
                ogygk(blob, "PQDSAPRIVATESEEDBLOB");
                isSeedPreferred = true;
            }
            else
            {
                byte[] array2 = privateKeyInfo.pymjy();
                byte[] blob2 = MlKeyBlob.jyyln(1263752004, parameterSetName, array2);
                ogygk(blob2, "PQDSAPRIVATEBLOB");
            }
        }

        /// <summary>
        /// The expanded key is always exported; the seed is added only when the key came from a
        /// seed or was generated here.
        /// </summary>
        public override PrivateKeyInfo pfram(bool includePublicKey)
        {
            mqvvl();
            byte[] blob = drhgs("PQDSAPRIVATEBLOB");
            byte[] privateKey = MlKeyBlob.ogrvi(1263752004, parameterSetName, blob);
            AlgorithmIdentifier algorithm = AlgorithmIdentifier.gqhhc(teagg);
            MlDsaPrivateKey privateKeyOneAsymmetricKey;
            if (isSeedPreferred)
            {
                byte[] privateSeed = drhgs("PQDSAPRIVATESEEDBLOB");
                byte[] privateSeed2 = MlKeyBlob.ogrvi(1397969732, parameterSetName, privateSeed);
                privateKeyOneAsymmetricKey = new MlDsaPrivateKey(teagg, privateSeed2, privateKey);
            }
            else
            {
                privateKeyOneAsymmetricKey = new MlDsaPrivateKey(teagg, null, privateKey);
            }
            return new PrivateKeyInfo(privateKeyOneAsymmetricKey, null, algorithm);
        }

        /// <summary>
        /// Keys generated here have a seed, so export includes it.
        /// </summary>
        protected override void mjjqb(object source = null)
        {
            base.mjjqb(source);
            isSeedPreferred = true;
        }

        /// <summary>
        /// The parameter set name must be null-terminated UTF-16, so the terminator is appended
        /// before byte conversion.
        /// </summary>
        [SecuritySafeCritical]
        protected override void tdwzq(BCryptNative.KeyHandle hHandle, object source)
        {
            Encoding unicode = Encoding.Unicode;
            BCryptAlgorithmName uwazq2 = sccnb.AlgorithmName;
            byte[] bytes = unicode.GetBytes(uwazq2.xaisc + "\0");
            BCryptNative.dsgku(BCryptNative.BCryptSetProperty(hHandle, "ParameterSetName", bytes, bytes.Length, 0u));
        }
    }
}
