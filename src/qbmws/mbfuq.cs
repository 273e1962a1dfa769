using System.Security;
using System.Text;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class mbfuq : tznac, dhybk, luinx
    {
        private readonly string parameterSetName;
        private bool isSeedPreferred;
        public mbfuq(BCryptAlgorithm factory)
            : base(factory)
        {
            parameterSetName = factory.AlgorithmName.xaisc;
        }
        public override bool hzdbd(bgbqq parameters)
        {
            mqvvl();
            return parameters.ypoyr == SignaturePaddingScheme.Default && parameters.fxuml != SignatureHashAlgorithm.Unsupported;
        }

        public virtual byte[] huknr(byte[] digest, bgbqq parameters)
        {
            mqvvl();
            return ncgka(digest, parameters);
        }

        public virtual bool agmft(byte[] digest, byte[] signature, bgbqq parameters)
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
                byte[] blob = mmfrt.jyyln(1397969732, parameterSetName, array);
                ogygk(blob, "PQDSAPRIVATESEEDBLOB");
                isSeedPreferred = true;
            }
            else
            {
                byte[] array2 = privateKeyInfo.pymjy();
                byte[] blob2 = mmfrt.jyyln(1263752004, parameterSetName, array2);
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
            byte[] privateKey = mmfrt.ogrvi(1263752004, parameterSetName, blob);
            AlgorithmIdentifier algorithm = AlgorithmIdentifier.gqhhc(teagg);
            trwhr privateKeyOneAsymmetricKey;
            if (isSeedPreferred)
            {
                byte[] privateSeed = drhgs("PQDSAPRIVATESEEDBLOB");
                byte[] privateSeed2 = mmfrt.ogrvi(1397969732, parameterSetName, privateSeed);
                privateKeyOneAsymmetricKey = new trwhr(teagg, privateSeed2, privateKey);
            }
            else
            {
                privateKeyOneAsymmetricKey = new trwhr(teagg, null, privateKey);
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
        protected override void tdwzq(krger.otogc hHandle, object source)
        {
            Encoding unicode = Encoding.Unicode;
            uwazq uwazq2 = sccnb.AlgorithmName;
            byte[] bytes = unicode.GetBytes(uwazq2.xaisc + "\0");
            krger.dsgku(krger.BCryptSetProperty(hHandle, "ParameterSetName", bytes, bytes.Length, 0u));
        }
    }
}
