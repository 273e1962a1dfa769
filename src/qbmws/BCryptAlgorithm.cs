using Rebex.Security.Cryptography;

namespace qbmws
{
	/// <summary>
	/// Describes one public-key algorithm: its name triple, key-blob info, capability flags and a
	/// lazily opened handle. Instances are shared through a static cache keyed by the requested
	/// name, so one instance serves all callers.
	/// </summary>
	internal sealed class BCryptAlgorithm
    {
        private static System.Collections.Concurrent.ConcurrentDictionary<string, BCryptAlgorithm>                       s_cache;

        private readonly System.Func<BCryptAlgorithm, tznac>  _algFactory;

        private readonly System.Lazy<kwnzu>         _algorithmHandle;


        private bool                                _canSign;
        private bool                                _canAgreeKey;
        private bool                                _canEncrypt;
        private bool                                _canEncapsulate;
        private htzhf                               _complexName;
        private BCryptKeyInfo                       _keyInfo;


        /// <summary>
        /// The cache must exist before any lookup, otherwise GetCached would dereference a null
        /// dictionary. Initialize leaves it null when CryptoHelper.qixrb is false, but every public
        /// lookup checks that flag first.
        /// </summary>
        static BCryptAlgorithm()
        {
            Initialize();
        }

        public BCryptAlgorithm(htzhf complexName, BCryptKeyInfo keyInfo, System.Func<BCryptAlgorithm, tznac> algFactory, yknhc capability)
        {
            if (complexName == null)
                throw new System.ArgumentNullException("complexName");

            if (keyInfo == null)
                throw new System.ArgumentNullException("keyInfo");

            if (algFactory == null)
                throw new System.ArgumentNullException("algFactory");

            // A zero capability would leave every Can* flag false, giving an algorithm that can do
            // nothing.
            if (capability == 0)
                throw new System.ArgumentException("bCryptAlgorithmCapability");


            ComplexName = complexName;
            KeyInfo = keyInfo;
            _algFactory = algFactory;

            // Each flag is tested independently, so one algorithm may carry several capabilities;
            // RSA, for example, gets both sign and encrypt.
            CanSign = (capability & yknhc.saptx) != (yknhc)0;
            CanAgreeKey       = (capability & yknhc.jxruz) != (yknhc)0;
            CanEncrypt      = (capability & yknhc.aoukw) != (yknhc)0;
            CanEncapsulate       = (capability & yknhc.vuzlx) != (yknhc)0;

            // The handle is opened only on first access. ExecutionAndPublication makes concurrent
            // first readers share a single handle, so no extra native handle is created and
            // leaked.
            _algorithmHandle       = new System.Lazy<kwnzu>(CreateAlgorithmHandle, System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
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

        public kwnzu AlgorithmHandle
        {
            get { return _algorithmHandle.Value; }
        }

        public htzhf ComplexName
        {
            get { return _complexName; }
            private set { _complexName = value; }
        }

        public BCryptKeyInfo KeyInfo
        {
            get { return _keyInfo; }
            private set { _keyInfo = value; }
        }

        public uwazq AlgorithmName
        {
            get { return ComplexName.glqhl; }
        }
        public AsymmetricKeyAlgorithmId AlgorithmId
        {
            get { return ComplexName.zjibu; }
        }

        /// <summary>
        /// Resets the cache, which disposes handles, so calling it while algorithms are in use
        /// invalidates their handles.
        /// </summary>
        public static void Initialize()
        {
            if (!CryptoHelper.qixrb)
                return;

            ResetCache();
        }

        /// <summary>
        /// Returns null for unknown names, for names whose key info cannot be parsed, for
        /// unsupported curves, and whenever CryptoHelper.qixrb is false. A cache hit is returned
        /// before any support check runs.
        /// </summary>
        public static BCryptAlgorithm FromComplexName(string complexName, bool skipSupportCheck = false)
        {
            if (complexName == null)
                throw new System.ArgumentNullException("complexName");

            if (!CryptoHelper.qixrb)
                return null;

            BCryptAlgorithm   result = GetCached(complexName);

            if (result != null)
                return result;

            // The EC and ML-DSA prefixes are matched case-sensitively and the rest
            // case-insensitively. The order matters only because "dh" would also match names
            // starting with "dh"; ECDH names begin with "ecdh-", so they never reach it.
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

        public static BCryptAlgorithm FromTraits(uzimo traits)
        {
            if (traits == null)
                throw new System.ArgumentNullException("bCryptAlgorithmTraits");

            if (traits.jxibv())
                throw new System.ArgumentException("bCryptAlgorithmTraits");

            if (!CryptoHelper.qixrb)
                return null;

            // The traits are reduced to a name, so the result is the same cached instance that a
            // lookup by that name would give.
            return FromComplexName(traits.npmom());
        }
        /// <summary>
        /// Every call builds a new object through the factory; only the descriptor and handle are
        /// shared.
        /// </summary>
        public tznac CreateAlgorithm()
        {
            return _algFactory(this);
        }
        /// <summary>
        /// Disposing forces handle creation for entries whose Lazy was never read. Replacing the
        /// dictionary afterwards is not atomic, so lookups racing with a reset may see old entries
        /// or disposed handles.
        /// </summary>
        public static void ResetCache()
        {
            if (s_cache != null)
            {
                foreach (BCryptAlgorithm i in s_cache.Values)
                {
                    // Entries can be null because the EC registration caches a null result for
                    // unsupported curves.
                    if (i != null)
                        i.AlgorithmHandle.Dispose();
                }
            }

            s_cache = new System.Collections.Concurrent.ConcurrentDictionary<string, BCryptAlgorithm>();
        }

        public override string ToString()
        {
            return iazca.dgwod("KeyInfo: {0}, BCryptAlgorithmName: {1}", KeyInfo, AlgorithmName);
        }
        // factories

        private static BCryptAlgorithm RsaFromKeyInfo(BCryptKeyInfo keyInfo)
        {
            return new BCryptAlgorithm(
                new htzhf("rsa", ywele.aibys, uwazq.qudiw, AsymmetricKeyAlgorithmId.RSA),
                keyInfo,
				BCryptAlgorithmFactories.CreateRsa,
				yknhc.saptx | yknhc.aoukw
            );
        }

        private static BCryptAlgorithm DhFromKeyInfo(BCryptKeyInfo keyInfo)
        {
            return new BCryptAlgorithm(
                new htzhf("dh", ywele.eovah, uwazq.zqznu, AsymmetricKeyAlgorithmId.DiffieHellman),
                keyInfo,
                BCryptAlgorithmFactories.CreateDh,
                yknhc.jxruz
            );
        }


        private static BCryptAlgorithm DsaFromKeyInfo(BCryptKeyInfo keyInfo)
        {
            return new BCryptAlgorithm(
                new htzhf("dsa", ywele.aibys, uwazq.nuyyn, AsymmetricKeyAlgorithmId.DSA),
                keyInfo,
                BCryptAlgorithmFactories.CreateDsa,
                yknhc.saptx
            );
        }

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

            // GetOrAdd keeps whichever instance was stored first, so a racing caller's freshly
            // built object is discarded. A discarded object's handle was never opened because the
            // handle is lazy.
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

        private static BCryptAlgorithm RegisterMlKem(string complexName)
        {
            Maybe<htzhf> name   = GetMlKemComplexName(complexName);

            if (name.IsNone == true)
                return null;

            // The key size is derived from the name; a zero size rejects the name even though it
            // was recognised.
            fktvt           keySize       = new fktvt(fuvda.ytvgd(complexName));

            if (keySize.pnhiw == 0)
                return null;

            htzhf       complex     = name.GetValue();
            BCryptAlgorithm       result    = new BCryptAlgorithm(complex, BCryptKeyInfo.ForMlKem(complex, keySize), BCryptAlgorithmFactories.CreateMlKem, yknhc.vuzlx);

            return s_cache.GetOrAdd(complexName, result);
        }

        private static BCryptAlgorithm RegisterEcdsa(string complexName, bool skipSupportCheck)
        {
            Maybe<htzhf> name = GetEcdsaComplexName(complexName);

            if (name.IsNone == true)
                return null;

            htzhf           complex = name.GetValue();
            BCryptAlgorithm           result = null;
            yknhc         capability = yknhc.saptx;

            // NIST curves are registered without a support check. The other curves are gated on
            // what the platform supports.
            switch (complexName)
            {
                case "ecdsa-sha2-nistp256":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.urfct), BCryptAlgorithmFactories.CreateEcdsa, capability);
                    break;

                case "ecdsa-sha2-nistp384":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.hjrml), BCryptAlgorithmFactories.CreateEcdsa, capability);
                    break;

                case "ecdsa-sha2-nistp521":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.eidrp), BCryptAlgorithmFactories.CreateEcdsa, capability);
                    break;

                case "ecdsa-sha2-brainpoolp256r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.urfct), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        // With skipSupportCheck the instance is returned without being cached, so
                        // later calls that do check support are not affected.
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdsa-sha2-brainpoolp384r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.hjrml), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdsa-sha2-brainpoolp512r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.srynj), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdsa-sha2-secp256k1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.urfct), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdsa-sha2-curve25519":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.yydgq), BCryptAlgorithmFactories.CreateEcdsa, capability);
                        if (skipSupportCheck)
                            return i;
                        // Curve25519 is gated on a different platform check from the Brainpool and
                        // secp256k1 curves.
                        result = IsCapiCurveSupported() ? i : null;
                        break;
                    }
            }

            // The result can be null here for an unsupported curve, and that null is cached. Later
            // lookups of the name then return null without re-checking support until ResetCache is
            // called.
            return s_cache.GetOrAdd(complexName, result);
        }

        private static BCryptAlgorithm RegisterMlDsa(string complexName)
        {
            Maybe<htzhf> name   = GetMlDsaComplexName(complexName);

            if (name.IsNone == true)
                return null;

            fktvt           keySize       = new fktvt(fuvda.ytvgd(complexName));

            if (keySize.pnhiw == 0)
                return null;

            htzhf       complex     = name.GetValue();
            BCryptAlgorithm       result    = new BCryptAlgorithm(complex, BCryptKeyInfo.ForMlDsa(complex, keySize), BCryptAlgorithmFactories.CreateMlDsa, yknhc.saptx);

            return s_cache.GetOrAdd(complexName, result);
        }

        private static BCryptAlgorithm RegisterEcdh(string complexName, bool skipSupportCheck)
        {
            Maybe<htzhf> name = GetEcdhComplexName(complexName);

            if (name.IsNone == true)
                return null;

            htzhf       complex     = name.GetValue();
            BCryptAlgorithm       result    = null;
            yknhc     capability = yknhc.jxruz;

            switch (complexName)
            {
                case "ecdh-sha2-nistp256":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.urfct), BCryptAlgorithmFactories.CreateEcdh, capability);
                    break;

                case "ecdh-sha2-nistp384":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.hjrml), BCryptAlgorithmFactories.CreateEcdh, capability);
                    break;

                case "ecdh-sha2-nistp521":
                    result = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.eidrp), BCryptAlgorithmFactories.CreateEcdh, capability);
                    break;

                case "ecdh-sha2-brainpoolp256r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.urfct), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdh-sha2-brainpoolp384r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.hjrml), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdh-sha2-brainpoolp512r1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.srynj), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdh-sha2-secp256k1":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.urfct), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCngCurveSupported() ? i : null;
                        break;
                    }

                case "ecdh-sha2-curve25519":
                    {
                        BCryptAlgorithm   i = new BCryptAlgorithm(complex, BCryptKeyInfo.ForEcc(complex, fktvt.yydgq), BCryptAlgorithmFactories.CreateEcdh, capability);
                        if (skipSupportCheck)
                            return i;
                        result = IsCapiCurveSupported() ? i : null;
                        break;
                    }
            }

            // As with ECDSA, a null result for an unsupported curve is cached under the name.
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
        private static Maybe<htzhf> GetEcdsaComplexName(string complexName)
        {
            switch (complexName)
            {
                case "ecdsa-sha2-nistp256":
                    return new htzhf("ecdsa-sha2-nistp256", ywele.pyeom, uwazq.dbjze, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-nistp384":
                    return new htzhf("ecdsa-sha2-nistp384", ywele.pyeom, uwazq.nfbre, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-nistp521":
                    return new htzhf("ecdsa-sha2-nistp521", ywele.pyeom, uwazq.meezd, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-brainpoolp256r1":
                    return new htzhf("ecdsa-sha2-brainpoolp256r1", ywele.gjxbn, uwazq.vretj, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-brainpoolp384r1":
                    return new htzhf("ecdsa-sha2-brainpoolp384r1", ywele.gjxbn, uwazq.cbrgw, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-brainpoolp512r1":
                    return new htzhf("ecdsa-sha2-brainpoolp512r1", ywele.gjxbn, uwazq.muozm, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-secp256k1":
                    return new htzhf("ecdsa-sha2-secp256k1", ywele.gjxbn, uwazq.bmglj, AsymmetricKeyAlgorithmId.ECDsa);

                case "ecdsa-sha2-curve25519":
                    return new htzhf("ecdsa-sha2-curve25519", ywele.gjxbn, uwazq.cerie, AsymmetricKeyAlgorithmId.ECDsa);
            }

            // Returns the empty result for any name not listed; matching is exact and
            // case-sensitive.
            return Maybe<htzhf>.None;
        }

        private static Maybe<htzhf> GetMlDsaComplexName(string complexName)
        {
            uwazq algorithmName;

            switch (complexName)
            {
                case "mldsa44":
                    algorithmName = uwazq.ujefd;
                    break;

                case "mldsa65":
                    algorithmName = uwazq.cdgwk;
                    break;

                case "mldsa87":
                    algorithmName = uwazq.bjrcm;
                    break;

                default:
                    return Maybe<htzhf>.None;
            }

            return new htzhf(complexName, ywele.aibys, algorithmName, AsymmetricKeyAlgorithmId.MLDsa);
        }

        // SSH-based names and further ECDH variants
        private static Maybe<htzhf> GetEcdhComplexName(string complexName)
        {
            switch (complexName)
            {
                case "ecdh-sha2-nistp256":
                    return new htzhf("ecdh-sha2-nistp256", ywele.eovah, uwazq.sonqu, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-nistp384":
                    return new htzhf("ecdh-sha2-nistp384", ywele.eovah, uwazq.czndh, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-nistp521":
                    return new htzhf("ecdh-sha2-nistp521", ywele.eovah, uwazq.buulc, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-brainpoolp256r1":
                    return new htzhf("ecdh-sha2-brainpoolp256r1", ywele.njscu, uwazq.dwpod, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-brainpoolp384r1":
                    return new htzhf("ecdh-sha2-brainpoolp384r1", ywele.njscu, uwazq.ktsbj, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-brainpoolp512r1":
                    return new htzhf("ecdh-sha2-brainpoolp512r1", ywele.njscu, uwazq.letws, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-curve25519":
                    return new htzhf("ecdh-sha2-curve25519", ywele.njscu, uwazq.qpmwx, AsymmetricKeyAlgorithmId.ECDH);

                case "ecdh-sha2-secp256k1":
                    return new htzhf("ecdh-sha2-secp256k1", ywele.njscu, uwazq.vapzt, AsymmetricKeyAlgorithmId.ECDH);
            }

            return Maybe<htzhf>.None;
        }

        private static Maybe<htzhf> GetMlKemComplexName(string complexName)
        {
            uwazq algorithmName;

            switch (complexName)
            {
                case "mlkem512":
                    algorithmName = uwazq.kqcwo;
                    break;

                case "mlkem768":
                    algorithmName = uwazq.unaek;
                    break;

                case "mlkem1024":
                    algorithmName = uwazq.ektte;
                    break;

                default:
                    return Maybe<htzhf>.None;
            }

            // The algorithm id is a cast numeric value rather than a named member.
            return new htzhf(complexName, ywele.aibys, algorithmName, (AsymmetricKeyAlgorithmId)9);
        }

        // certain algorithms, Brainpool curves etc., should only be added to the cache if the relevant framework actually supports them
        private static bool IsCngCurveSupported()
        {
            // FIPS-only mode always disables these curves, whatever the platform reports.
            return !CryptoHelper.UseFipsAlgorithmsOnly && sctyc.jsnbm();
        }

        private static bool IsCapiCurveSupported()
        {
            return !CryptoHelper.UseFipsAlgorithmsOnly && sctyc.ripxs();
        }
        private kwnzu CreateAlgorithmHandle()
        {
            return new kwnzu(AlgorithmName);
        }
    }
}
