/*
 * Maps algorithm names to shared BCryptAlgorithm descriptors. Each descriptor pairs a
 * BCryptComplexName, a BCryptKeyInfo, a set of capability flags and a factory for
 * BCryptAsymmetricAlgorithm objects. FromComplexName looks in a process-wide concurrent cache
 * keyed by the exact name string first. On a miss it picks a Register method by name prefix, which
 * builds the descriptor and stores it with GetOrAdd. RSA, DSA and DH get their key info by parsing
 * the name through BCryptKeyInfo.FromName, while elliptic-curve and ML names are matched against
 * fixed name tables. Each descriptor opens its native algorithm handle only on first use, and
 * ResetCache disposes the cached handles before starting an empty cache.
 */
using Rebex.Security.Cryptography;

namespace qbmws
{
	internal sealed class BCryptAlgorithm
    {
        /// <summary>
        /// Keyed by the caller's exact string with the default ordinal comparer, so names that
        /// differ only in case get separate entries. Values can be null, because a curve that fails
        /// its support check is stored as null.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<string, BCryptAlgorithm>                       s_cache;

        /// <summary>
        /// Called with this descriptor on every CreateAlgorithm call, so the descriptor is shared
        /// while each call gets whatever object the factory builds.
        /// </summary>
        private readonly System.Func<BCryptAlgorithm, BCryptAsymmetricAlgorithm>  _algFactory;

        /// <summary>
        /// ExecutionAndPublication makes concurrent first reads of AlgorithmHandle open exactly one
        /// handle. Because creation is deferred, a descriptor that loses a GetOrAdd race in a
        /// Register method and is dropped never opens a handle.
        /// </summary>
        private readonly System.Lazy<BCryptAlgorithmHandle>         _algorithmHandle;


        /// <summary>
        /// The four flags are set from the capability bits in the constructor; one descriptor can
        /// carry several, as RSA gets both Sign and Encrypt.
        /// </summary>
        private bool                                _canSign;
        private bool                                _canAgreeKey;
        private bool                                _canEncrypt;
        private bool                                _canEncapsulate;
        private BCryptComplexName                               _complexName;
        private BCryptKeyInfo                       _keyInfo;


        /// <summary>
        /// The cache must exist before any lookup, otherwise GetCached would dereference a null
        /// dictionary. Initialize leaves it null when CryptoHelper.IsCngAvailable is false, but every public
        /// lookup checks that flag first.
        /// </summary>
        static BCryptAlgorithm()
        {
            Initialize();
        }

        /// <summary>
        /// Checks every argument, turns the capability bits into the four flags, and prepares the
        /// handle without opening it. A capability value of zero is rejected.
        /// </summary>
        public BCryptAlgorithm(BCryptComplexName complexName, BCryptKeyInfo keyInfo, System.Func<BCryptAlgorithm, BCryptAsymmetricAlgorithm> algFactory, BCryptAlgorithmCapability capability)
        {
            if (complexName == null)
                throw new System.ArgumentNullException("complexName");

            if (keyInfo == null)
                throw new System.ArgumentNullException("keyInfo");

            if (algFactory == null)
                throw new System.ArgumentNullException("algFactory");

            if (capability == 0)
                throw new System.ArgumentException("bCryptAlgorithmCapability");


            ComplexName = complexName;
            KeyInfo = keyInfo;
            _algFactory = algFactory;

            // Each flag tests a single bit, so a combined value such as Sign | Encrypt sets two
            // flags; bits other than these four set none.
            CanSign = (capability & BCryptAlgorithmCapability.Sign) != 0;
            CanAgreeKey       = (capability & BCryptAlgorithmCapability.AgreeKey) != 0;
            CanEncrypt      = (capability & BCryptAlgorithmCapability.Encrypt) != 0;
            CanEncapsulate       = (capability & BCryptAlgorithmCapability.Encapsulate) != 0;

            _algorithmHandle       = new System.Lazy<BCryptAlgorithmHandle>(CreateAlgorithmHandle, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public bool CanSign
        {
            get { return _canSign; }
            private set { _canSign = value; }
        }

        public bool CanAgreeKey
        {
            get { return _canAgreeKey; }
            set { _canAgreeKey = value; }
        }

        public bool CanEncrypt
        {
            get { return _canEncrypt; }
            set { _canEncrypt = value; }
        }

        public bool CanEncapsulate
        {
            get { return _canEncapsulate; }
            private set { _canEncapsulate = value; }
        }

        /// <summary>
        /// The first read opens the handle through CreateAlgorithmHandle. The Lazy returns that
        /// same object on every later read, including after ResetCache has disposed it.
        /// </summary>
        public BCryptAlgorithmHandle AlgorithmHandle
        {
            get { return _algorithmHandle.Value; }
        }

        public BCryptComplexName ComplexName
        {
            get { return _complexName; }
            private set { _complexName = value; }
        }

        public BCryptKeyInfo KeyInfo
        {
            get { return _keyInfo; }
            private set { _keyInfo = value; }
        }

        /// <summary>
        /// Both values come from ComplexName. For RSA, DSA and DH that is the fixed name built in
        /// the *FromKeyInfo factories, not the caller's string.
        /// </summary>
        public BCryptAlgorithmName AlgorithmName
        {
            get { return ComplexName.AlgorithmName; }
        }
        public AsymmetricKeyAlgorithmId AlgorithmId
        {
            get { return ComplexName.AlgorithmId; }
        }

        /// <summary>
        /// Runs from the static constructor and can be called again. When CNG is available it goes
        /// through ResetCache, which disposes any cached handles. When CNG is unavailable it
        /// returns and leaves any existing cache as it was.
        /// </summary>
        public static void Initialize()
        {
            if (!CryptoHelper.IsCngAvailable)
                return;

            ResetCache();
        }

        /// <summary>
        /// Returns null for unknown names, for names whose key info cannot be parsed, for
        /// unsupported curves, and whenever CryptoHelper.IsCngAvailable is false. A cache hit is returned
        /// before any support check runs.
        /// </summary>
        public static BCryptAlgorithm FromComplexName(string complexName, bool skipSupportCheck = false)
        {
            if (complexName == null)
                throw new System.ArgumentNullException("complexName");

            if (!CryptoHelper.IsCngAvailable)
                return null;

            // A hit returns before prefix dispatch, so a descriptor cached earlier is reused
            // whatever skipSupportCheck is now. A stored null counts as a miss and leads into
            // registration again.
            BCryptAlgorithm   result = GetCached(complexName);

            if (result != null)
                return result;

            // These first three prefix tests use the overload without a StringComparison, which
            // compares with the current culture. The later four ignore case. For example,
            // "RSA2048" passes the rsa test and, if its key info parses, is cached under
            // "RSA2048", apart from "rsa2048".
            if (complexName.StartsWith("ecdh-"))
                return RegisterEcdh(complexName, skipSupportCheck);

            if (complexName.StartsWith("ecdsa-"))
                return RegisterEcdsa(complexName, skipSupportCheck);

            if (complexName.StartsWith("mldsa"))
                return RegisterMlDsa(complexName);

            if (complexName.StartsWith("dh", System.StringComparison.OrdinalIgnoreCase))
                return RegisterDh(complexName);

            if (complexName.StartsWith("mlkem", System.StringComparison.OrdinalIgnoreCase))
                return RegisterMlKem(complexName);

            if (complexName.StartsWith("rsa", System.StringComparison.OrdinalIgnoreCase))
                return RegisterRsa(complexName);

            if (complexName.StartsWith("dsa", System.StringComparison.OrdinalIgnoreCase))
                return RegisterDsa(complexName);

            return null;
        }

        /// <summary>
        /// Null and empty traits throw before the CNG check, so they fail even where CNG is
        /// unavailable. Otherwise the traits' algorithm name goes through FromComplexName with
        /// support checks on.
        /// </summary>
        public static BCryptAlgorithm FromTraits(IBCryptAlgorithmTraits traits)
        {
            if (traits == null)
                throw new System.ArgumentNullException("bCryptAlgorithmTraits");

            if (traits.IsEmpty())
                throw new System.ArgumentException("bCryptAlgorithmTraits");

            if (!CryptoHelper.IsCngAvailable)
                return null;

            return FromComplexName(traits.GetAlgorithmName());
        }
        /// <summary>
        /// The factory runs again on each call, so callers get a separate BCryptAsymmetricAlgorithm
        /// per call, each built with this descriptor.
        /// </summary>
        public BCryptAsymmetricAlgorithm CreateAlgorithm()
        {
            return _algFactory(this);
        }
        /// <summary>
        /// Disposes the handle of every non-null cached descriptor, then swaps in a new empty
        /// dictionary, so later lookups build new descriptors with new handles. Descriptors that
        /// callers still hold keep their now-disposed handles.
        /// </summary>
        public static void ResetCache()
        {
            if (s_cache != null)
            {
                foreach (BCryptAlgorithm i in s_cache.Values)
                {
                    // Null entries come from unsupported curves in RegisterEcdsa and RegisterEcdh.
                    // Reading AlgorithmHandle on an entry whose handle was never requested creates
                    // that handle here and then disposes it.
                    if (i != null)
                        i.AlgorithmHandle.Dispose();
                }
            }

            s_cache = new System.Collections.Concurrent.ConcurrentDictionary<string, BCryptAlgorithm>();
        }

        public override string ToString()
        {
            return Invariant.Format("KeyInfo: {0}, BCryptAlgorithmName: {1}", KeyInfo, AlgorithmName);
        }
        // factories

        private static BCryptAlgorithm RsaFromKeyInfo(BCryptKeyInfo keyInfo)
        {
            // Every RSA descriptor shares the fixed complex name "rsa" and differs only in the key
            // info parsed from the caller's name. RSA is the one family given both Sign and
            // Encrypt.
            return new BCryptAlgorithm(
                new BCryptComplexName("rsa", KeyBlobFamily.None, BCryptAlgorithmName.Rsa, AsymmetricKeyAlgorithmId.RSA),
                keyInfo,
				BCryptAlgorithmFactories.CreateRsa,
				BCryptAlgorithmCapability.Sign | BCryptAlgorithmCapability.Encrypt
            );
        }

        /// <summary>
        /// Like RSA, every DH size shares one complex name, "dh", and gets AgreeKey as its only
        /// capability.
        /// </summary>
        private static BCryptAlgorithm DhFromKeyInfo(BCryptKeyInfo keyInfo)
        {
            return new BCryptAlgorithm(
                new BCryptComplexName("dh", KeyBlobFamily.KeyAgreement, BCryptAlgorithmName.Dh, AsymmetricKeyAlgorithmId.DiffieHellman),
                keyInfo,
                BCryptAlgorithmFactories.CreateDh,
                BCryptAlgorithmCapability.AgreeKey
            );
        }


        /// <summary>
        /// Every DSA size shares the complex name "dsa" and gets Sign as its only capability.
        /// </summary>
        private static BCryptAlgorithm DsaFromKeyInfo(BCryptKeyInfo keyInfo)
        {
            return new BCryptAlgorithm(
                new BCryptComplexName("dsa", KeyBlobFamily.None, BCryptAlgorithmName.Dsa, AsymmetricKeyAlgorithmId.DSA),
                keyInfo,
                BCryptAlgorithmFactories.CreateDsa,
                BCryptAlgorithmCapability.Sign
            );
        }

        /// <summary>
        /// Returns null when BCryptKeyInfo.FromName finds no DH, RSA or DSA prefix, or cannot read
        /// a key size from the name.
        /// </summary>
        private static BCryptKeyInfo GetKeyInfo(string complexName)
        {
            return BCryptKeyInfo.FromName(complexName);
        }

        private static BCryptAlgorithm RegisterRsa(string complexName)
        {
            BCryptKeyInfo       keyInfo     = GetKeyInfo(complexName);

            if (keyInfo == null)
                return null;

            BCryptAlgorithm   result = RsaFromKeyInfo(keyInfo);

            // GetOrAdd returns whichever descriptor reached the cache first, so racing callers end
            // up with the same instance and the other one is dropped.
            return s_cache.GetOrAdd(complexName, result);
        }

        private static BCryptAlgorithm RegisterDsa(string complexName)
        {
            BCryptKeyInfo       keyInfo     = GetKeyInfo(complexName);

            if (keyInfo == null)
                return null;

            BCryptAlgorithm   result = DsaFromKeyInfo(keyInfo);

            return s_cache.GetOrAdd(complexName, result);
        }

        private static BCryptAlgorithm RegisterDh(string complexName)
        {
            BCryptKeyInfo       keyInfo     = GetKeyInfo(complexName);

            if (keyInfo == null)
                return null;

            BCryptAlgorithm   result = DhFromKeyInfo(keyInfo);

            return s_cache.GetOrAdd(complexName, result);
        }

        /// <summary>
        /// The mlkem prefix test in FromComplexName ignores case, but GetMlKemComplexName matches
        /// only the lowercase mlkem512, mlkem768 and mlkem1024, so other spellings return null
        /// here.
        /// </summary>
        private static BCryptAlgorithm RegisterMlKem(string complexName)
        {
            Maybe<BCryptComplexName> name   = GetMlKemComplexName(complexName);

            if (name.IsNone)
                return null;

            // The key size is the number AlgorithmNames.TrailingNumber reads from the end of the
            // name. A zero bit count rejects the name before anything is cached.
            BCryptKeySize           keySize       = new BCryptKeySize(AlgorithmNames.TrailingNumber(complexName));

            if (keySize.Bits == 0)
                return null;

            BCryptComplexName       complex     = name.GetValue();
            // Uses the caller's string as the complex name, and Encapsulate as the only
            // capability.
            BCryptAlgorithm       result    = new BCryptAlgorithm(complex, BCryptKeyInfo.ForMlKem(complex, keySize), BCryptAlgorithmFactories.CreateMlKem, BCryptAlgorithmCapability.Encapsulate);

            return s_cache.GetOrAdd(complexName, result);
        }

        /// <summary>
        /// GetEcdsaComplexName admits only the same eight names the switch handles, so result stays
        /// null only after a failed support check. NIST curves are registered with no check.
        /// Brainpool and secp256k1 need IsCngCurveSupported, and curve25519 needs
        /// IsCapiCurveSupported.
        /// </summary>
        private static BCryptAlgorithm RegisterEcdsa(string complexName, bool skipSupportCheck)
        {
            Maybe<BCryptComplexName> name = GetEcdsaComplexName(complexName);

            if (name.IsNone)
                return null;

            BCryptComplexName           complex = name.GetValue();
            BCryptAlgorithm           result = null;
            BCryptAlgorithmCapability         capability = BCryptAlgorithmCapability.Sign;

            // The bit size follows the curve: nistp521 uses Bits521, brainpoolp512r1 uses Bits512
            // and curve25519 uses Bits255.
            switch (complexName)
            {
                case "ecdsa-sha2-nistp256":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits256), BCryptAlgorithmFactories.CreateEcdsa, capability);
                    break;

                case "ecdsa-sha2-nistp384":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits384), BCryptAlgorithmFactories.CreateEcdsa, capability);
                    break;

                case "ecdsa-sha2-nistp521":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits521), BCryptAlgorithmFactories.CreateEcdsa, capability);
                    break;

                case "ecdsa-sha2-brainpoolp256r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits256), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        // With skipSupportCheck the descriptor is returned without being cached,
                        // so each such call builds a new one. A later normal lookup for the same
                        // name still runs the check.
                        if (skipSupportCheck)
                            return i;
                        // An unsupported curve gives null, which the GetOrAdd below stores under
                        // the name.
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdsa-sha2-brainpoolp384r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits384), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdsa-sha2-brainpoolp512r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits512), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdsa-sha2-secp256k1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits256), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdsa-sha2-curve25519":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits255), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCapiCurveSupported() ? i : null;
                        break;
                    }
            }

            // Once null is stored for a name, GetOrAdd keeps returning it for that name until
            // ResetCache, even if a later support check would pass.
            return s_cache.GetOrAdd(complexName, result);
        }

        /// <summary>
        /// Follows the same steps as RegisterMlKem, except that the mldsa prefix test in
        /// FromComplexName does not ignore case and the descriptor gets Sign.
        /// </summary>
        private static BCryptAlgorithm RegisterMlDsa(string complexName)
        {
            Maybe<BCryptComplexName> name   = GetMlDsaComplexName(complexName);

            if (name.IsNone)
                return null;

            BCryptKeySize           keySize       = new BCryptKeySize(AlgorithmNames.TrailingNumber(complexName));

            if (keySize.Bits == 0)
                return null;

            BCryptComplexName       complex     = name.GetValue();
            BCryptAlgorithm       result    = new BCryptAlgorithm(complex, BCryptKeyInfo.ForMlDsa(complex, keySize), BCryptAlgorithmFactories.CreateMlDsa, BCryptAlgorithmCapability.Sign);

            return s_cache.GetOrAdd(complexName, result);
        }

        /// <summary>
        /// Mirrors RegisterEcdsa for key agreement, with the same curves, support checks and skip
        /// behaviour, but uses AgreeKey and CreateEcdh.
        /// </summary>
        private static BCryptAlgorithm RegisterEcdh(string complexName, bool skipSupportCheck)
        {
            Maybe<BCryptComplexName> name = GetEcdhComplexName(complexName);

            if (name.IsNone)
                return null;

            BCryptComplexName       complex     = name.GetValue();
            BCryptAlgorithm       result    = null;
            BCryptAlgorithmCapability     capability = BCryptAlgorithmCapability.AgreeKey;

            switch (complexName)
            {
                case "ecdh-sha2-nistp256":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits256), BCryptAlgorithmFactories.CreateEcdh, capability);
                    break;

                case "ecdh-sha2-nistp384":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits384), BCryptAlgorithmFactories.CreateEcdh, capability);
                    break;

                case "ecdh-sha2-nistp521":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits521), BCryptAlgorithmFactories.CreateEcdh, capability);
                    break;

                case "ecdh-sha2-brainpoolp256r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits256), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdh-sha2-brainpoolp384r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits384), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdh-sha2-brainpoolp512r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits512), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdh-sha2-secp256k1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits256), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdh-sha2-curve25519":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, BCryptKeySize.Bits255), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCapiCurveSupported() ? i : null;
                        break;
                    }
            }

            return s_cache.GetOrAdd(complexName, result);
        }
        // basics

        private static BCryptAlgorithm GetCached(string complexName)
        {
            BCryptAlgorithm          result;

            s_cache.TryGetValue(complexName, out result);

            return result;
        }

        // SSH-based names, https://tools.ietf.org/html/rfc5656#section-10.1
        private static Maybe<BCryptComplexName> GetEcdsaComplexName(string complexName)
        {
            // NIST curves get KeyBlobFamily.Signature and every other curve gets
            // NamedCurveSignature; each entry's name text equals the matched case label.
            switch (complexName)
            {
                case "ecdsa-sha2-nistp256":
                    return new BCryptComplexName("ecdsa-sha2-nistp256", KeyBlobFamily.Signature, BCryptAlgorithmName.EcdsaP256, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-nistp384":
                    return new BCryptComplexName("ecdsa-sha2-nistp384", KeyBlobFamily.Signature, BCryptAlgorithmName.EcdsaP384, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-nistp521":
                    return new BCryptComplexName("ecdsa-sha2-nistp521", KeyBlobFamily.Signature, BCryptAlgorithmName.EcdsaP521, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-brainpoolp256r1":
                    return new BCryptComplexName("ecdsa-sha2-brainpoolp256r1", KeyBlobFamily.NamedCurveSignature, BCryptAlgorithmName.EcdsaBrainpoolP256R1, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-brainpoolp384r1":
                    return new BCryptComplexName("ecdsa-sha2-brainpoolp384r1", KeyBlobFamily.NamedCurveSignature, BCryptAlgorithmName.EcdsaBrainpoolP384R1, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-brainpoolp512r1":
                    return new BCryptComplexName("ecdsa-sha2-brainpoolp512r1", KeyBlobFamily.NamedCurveSignature, BCryptAlgorithmName.EcdsaBrainpoolP512R1, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-secp256k1":
                    return new BCryptComplexName("ecdsa-sha2-secp256k1", KeyBlobFamily.NamedCurveSignature, BCryptAlgorithmName.EcdsaSecP256K1, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-curve25519":
                    return new BCryptComplexName("ecdsa-sha2-curve25519", KeyBlobFamily.NamedCurveSignature, BCryptAlgorithmName.EcdsaCurve25519, AsymmetricKeyAlgorithmId.ECDsa);
            }

            return Maybe<BCryptComplexName>.None;
        }

        /// <summary>
        /// Only the three exact lowercase names map to an algorithm name. Anything else yields
        /// None, which RegisterMlDsa turns into null.
        /// </summary>
        private static Maybe<BCryptComplexName> GetMlDsaComplexName(string complexName)
        {
            BCryptAlgorithmName algorithmName;

            switch (complexName)
            {
                case "mldsa44":
                    algorithmName = BCryptAlgorithmName.MlDsa44;
                    break;

                case "mldsa65":
                    algorithmName = BCryptAlgorithmName.MlDsa65;
                    break;

                case "mldsa87":
                    algorithmName = BCryptAlgorithmName.MlDsa87;
                    break;

                default:
                    return Maybe<BCryptComplexName>.None;
            }

            return new BCryptComplexName(complexName, KeyBlobFamily.None, algorithmName, AsymmetricKeyAlgorithmId.MLDsa);
        }

        // SSH-based names and further ECDH variants
        private static Maybe<BCryptComplexName> GetEcdhComplexName(string complexName)
        {
            // NIST curves get KeyBlobFamily.KeyAgreement and the other curves get
            // NamedCurveKeyAgreement.
            switch (complexName)
            {
                case "ecdh-sha2-nistp256":
                    return new BCryptComplexName("ecdh-sha2-nistp256", KeyBlobFamily.KeyAgreement, BCryptAlgorithmName.EcdhP256, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-nistp384":
                    return new BCryptComplexName("ecdh-sha2-nistp384", KeyBlobFamily.KeyAgreement, BCryptAlgorithmName.EcdhP384, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-nistp521":
                    return new BCryptComplexName("ecdh-sha2-nistp521", KeyBlobFamily.KeyAgreement, BCryptAlgorithmName.EcdhP521, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-brainpoolp256r1":
                    return new BCryptComplexName("ecdh-sha2-brainpoolp256r1", KeyBlobFamily.NamedCurveKeyAgreement, BCryptAlgorithmName.EcdhBrainpoolP256R1, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-brainpoolp384r1":
                    return new BCryptComplexName("ecdh-sha2-brainpoolp384r1", KeyBlobFamily.NamedCurveKeyAgreement, BCryptAlgorithmName.EcdhBrainpoolP384R1, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-brainpoolp512r1":
                    return new BCryptComplexName("ecdh-sha2-brainpoolp512r1", KeyBlobFamily.NamedCurveKeyAgreement, BCryptAlgorithmName.EcdhBrainpoolP512R1, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-curve25519":
                    return new BCryptComplexName("ecdh-sha2-curve25519", KeyBlobFamily.NamedCurveKeyAgreement, BCryptAlgorithmName.EcdhCurve25519, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-secp256k1":
                    return new BCryptComplexName("ecdh-sha2-secp256k1", KeyBlobFamily.NamedCurveKeyAgreement, BCryptAlgorithmName.EcdhSecP256K1, AsymmetricKeyAlgorithmId.ECDH);
            }

            return Maybe<BCryptComplexName>.None;
        }

        private static Maybe<BCryptComplexName> GetMlKemComplexName(string complexName)
        {
            BCryptAlgorithmName algorithmName;

            switch (complexName)
            {
                case "mlkem512":
                    algorithmName = BCryptAlgorithmName.MlKem512;
                    break;

                case "mlkem768":
                    algorithmName = BCryptAlgorithmName.MlKem768;
                    break;

                case "mlkem1024":
                    algorithmName = BCryptAlgorithmName.MlKem1024;
                    break;

                default:
                    return Maybe<BCryptComplexName>.None;
            }

            return new BCryptComplexName(complexName, KeyBlobFamily.None, algorithmName, (AsymmetricKeyAlgorithmId)9);
        }

        // certain algorithms, Brainpool curves etc., should only be added to the cache if the relevant framework actually supports them
        private static bool IsCngCurveSupported()
        {
            // Both checks return false in FIPS-only mode whatever the platform supports. They run
            // on each uncached registration, so the result at the first registration of a name
            // decides what the cache keeps.
            return !CryptoHelper.UseFipsAlgorithmsOnly && CngCurveSupport.HasNamedCurves();
        }

        private static bool IsCapiCurveSupported()
        {
            return !CryptoHelper.UseFipsAlgorithmsOnly && CngCurveSupport.HasCurve25519();
        }
        /// <summary>
        /// Runs at most once per descriptor, through the Lazy. Because RSA, DSA and DH use a fixed
        /// complex name, every key size within one of those families opens a handle for the same
        /// algorithm name.
        /// </summary>
        private BCryptAlgorithmHandle CreateAlgorithmHandle()
        {
            return new BCryptAlgorithmHandle(AlgorithmName);
        }
    }
}
