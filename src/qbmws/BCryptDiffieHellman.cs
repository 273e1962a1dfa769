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
        private BigInteger? primeModulus;

        public BCryptDiffieHellman(BCryptAlgorithm factory)
            : base(factory)
        {
        }

        /// <summary>
        /// Reads the group prime back from the key's exported public parameters, so the cached
        /// modulus always matches the key the native handle now holds.
        /// </summary>
        private void CachePrime()
        {
            DiffieHellmanParameters diffieHellmanParameters = DiffieHellmanBlob.fqvun(xxldp());
            primeModulus = new BigInteger(diffieHellmanParameters.P, true, true);
        }

        /// <summary>
        /// Any freshly generated key has a new group, so the prime cache is refreshed right after
        /// the base generation step.
        /// </summary>
        protected override void mjjqb(object source = null)
        {
            base.mjjqb(source);
            CachePrime();
        }

        public override bool hzdbd(SignatureParameters parameters)
        {
            return false;
        }

        public byte[] qehoa()
        {
            return DiffieHellmanBlob.wkezu(xxldp());
        }

        /// <summary>
        /// The peer value is checked against the cached prime before the native agreement runs, so
        /// a key without a cached prime cannot be used here.
        /// </summary>
        public virtual KeyMaterialDeriver tcxbi(byte[] peerPublicKeyBlob)
        {
            mqvvl();
            DiffieHellmanValidation.ttmxn(new BigInteger(peerPublicKeyBlob, true, true), primeModulus);
            return bdvit(peerPublicKeyBlob);
        }

        /// <summary>
        /// Same prime check as the deriver path; a null agreement result is passed back as null
        /// rather than post-processed.
        /// </summary>
        public byte[] elmwf(byte[] peerPublicKeyBlob)
        {
            mqvvl();
            DiffieHellmanValidation.ttmxn(new BigInteger(peerPublicKeyBlob, true, true), primeModulus);
            byte[] agreement = difho(peerPublicKeyBlob);
            if (agreement == null)
            {
                return null;
            }
            return BigEndianNumber.ygnos(agreement);
        }

        /// <summary>
        /// A non-empty X imports a full private key, a non-empty Y only a public key, and with
        /// neither value the parameters seed a new key generation.
        /// </summary>
        public void tukuj(DiffieHellmanParameters privateKey)
        {
            if (privateKey.X != null && privateKey.X.Length != 0)
            {
                byte[] blob = DiffieHellmanBlob.epxdr(privateKey, includePrivateValue: true, isPublic: true);
                ogygk(blob, null);
                CachePrime();
            }
            else if (privateKey.Y != null && privateKey.Y.Length != 0)
            {
                byte[] blob2 = DiffieHellmanBlob.epxdr(privateKey, includePrivateValue: false, isPublic: true);
                ryghe(blob2);
                CachePrime();
            }
            else
            {
                mjjqb(privateKey);
            }
        }

        public override void tfpsu(PublicKeyInfo publicKey)
        {
            mqvvl();
            throw new NotSupportedException();
        }

        /// <summary>
        /// Generates a key first if none exists yet, so reading parameters never fails on an empty
        /// instance.
        /// </summary>
        public DiffieHellmanParameters csruf(bool includePrivateValue)
        {
            mqvvl();
            if (!pcmow())
            {
                mjjqb();
            }
            // Private values are returned only when asked for and when the key is allowed to
            // export them; otherwise only public parameters come back.
            if (!includePrivateValue || !gtmiu)
            {
                return DiffieHellmanBlob.fqvun(xxldp());
            }
            return DiffieHellmanBlob.pnmts(eccav());
        }

        /// <summary>
        /// Only DiffieHellmanParameters sources set the group on the native handle before key
        /// creation; other sources leave the provider defaults.
        /// </summary>
        [SecuritySafeCritical]
        protected override void tdwzq(BCryptNative.KeyHandle hHandle, object source)
        {
            if (source is DiffieHellmanParameters)
            {
                byte[] array = DiffieHellmanBlob.epxdr((DiffieHellmanParameters)source, includePrivateValue: false, isPublic: false);
                BCryptNative.dsgku(BCryptNative.BCryptSetProperty(hHandle, "DHParameters", array, array.Length, 0u));
            }
        }

        /// <summary>
        /// Rebuilds a public blob in the key's own group with the given value as Y.
        /// </summary>
        protected override byte[] rgnmh(byte[] hashedValue)
        {
            DiffieHellmanParameters diffieHellmanParameters = DiffieHellmanBlob.fqvun(xxldp());
            diffieHellmanParameters.Y = hashedValue;
            return DiffieHellmanBlob.epxdr(diffieHellmanParameters, includePrivateValue: false, isPublic: true);
        }
    }
}
