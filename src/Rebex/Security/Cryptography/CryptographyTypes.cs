/*
 * Holds enums that choose hash keying, signature encoding, padding and symmetric algorithms, plus
 * a hash interface that takes byte slices and returns a digest.
 */
namespace Rebex.Security.Cryptography
{
    internal enum HashingAlgorithmKeyMode
    {
        None = 0,
        HMAC = 1,
    }

    internal interface IHashTransform : System.IDisposable
    {
        int HashSize { get; }

        void Process(byte[] buffer, int offset, int count);

        byte[] GetHash();

        void Reset();
    }

    internal enum SignatureFormat
    {
        Raw = 1,
        Pkcs = 2,
    }

    internal enum SignaturePaddingScheme
    {
        /// <summary>
        /// Default is zero, so an unset padding field reads as Default.
        /// </summary>
        Default = 0,
        Pkcs1 = 1,
        Pss = 2,
    }

    internal enum SymmetricKeyAlgorithmId
    {
        AES = 0,
        TripleDES = 1,
        Twofish = 2,
        DES = 3,
        ArcTwo = 4,
        ArcFour = 5,
        Blowfish = 6,
    }
}
