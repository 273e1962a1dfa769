using System;
using System.Security;
using System.Text;
using Rebex.Security.Certificates;
using Rebex.Security.Cryptography;
using Rebex.Security.Cryptography.Pkcs;
namespace qbmws
{
    [SecuritySafeCritical]
    internal class BCryptMlKem : BCryptAsymmetricAlgorithm, IKeyEncapsulation, ICngKeyAlgorithm
    {
        public BCryptMlKem(BCryptAlgorithm factory)
            : base(factory)
        {
        }

        public override bool hzdbd(SignatureParameters parameters)
        {
            return false;
        }

        public override void afhrg(PrivateKeyInfo privateKeyInfo)
        {
            throw new NotSupportedException();
        }

        public override PrivateKeyInfo pfram(bool includePublicKey)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The parameter set must be set on the handle as null-terminated UTF-16 before the key is
        /// finalized.
        /// </summary>
        [SecuritySafeCritical]
        protected override void tdwzq(BCryptNative.KeyHandle hHandle, object source)
        {
            Encoding unicode = Encoding.Unicode;
            BCryptAlgorithmName uwazq2 = sccnb.AlgorithmName;
            byte[] bytes = unicode.GetBytes(uwazq2.xaisc + "\0");
            BCryptNative.dsgku(BCryptNative.BCryptSetProperty(hHandle, "ParameterSetName", bytes, bytes.Length, 0u));
        }

        /// <summary>
        /// The first call only queries sizes with null buffers; the second fills arrays of exactly
        /// those sizes.
        /// </summary>
        [SecuritySafeCritical]
        public void izshr(out byte[] ciphertext, out byte[] sharedSecret)
        {
            int pcbResult = 0;
            int pcbCipherText = 0;
            BCryptNative.dsgku(BCryptNative.BCryptEncapsulate(imidf, null, 0, out pcbResult, null, 0, out pcbCipherText, 0u));
            sharedSecret = new byte[pcbResult];
            ciphertext = new byte[pcbCipherText];
            BCryptNative.dsgku(BCryptNative.BCryptEncapsulate(imidf, sharedSecret, pcbResult, out pcbResult, ciphertext, pcbCipherText, out pcbCipherText, 0u));
        }

        /// <summary>
        /// Same two-call pattern: query the secret length, then decapsulate into an array of that
        /// size. A null ciphertext throws on Length.
        /// </summary>
        [SecuritySafeCritical]
        public byte[] mkrdq(byte[] ciphertext)
        {
            int pcbResult = 0;
            BCryptNative.dsgku(BCryptNative.BCryptDecapsulate(imidf, ciphertext, ciphertext.Length, null, 0, out pcbResult, 0u));
            byte[] array = new byte[pcbResult];
            BCryptNative.dsgku(BCryptNative.BCryptDecapsulate(imidf, ciphertext, ciphertext.Length, array, pcbResult, out pcbResult, 0u));
            return array;
        }
    }
}
