/*
 * Describes how keys of one algorithm are exported and imported as BCrypt key blobs. It holds the
 * key size, the blob type strings for private and public export and import, and an optional blob
 * converter. The static For* methods fill in the blob names for each family, while FromName first
 * reads a key size from a DH, RSA or DSA name. Import ids fall back to the export ids unless set
 * explicitly, which only the RSA variant does.
 */
namespace qbmws
{
	internal class BCryptKeyInfo
    {
        /// <summary>
        /// Stays null unless CreateWithImportIds sets it, so ImportPrivateKeyBlobId returns the
        /// export id instead.
        /// </summary>
        private string          _importPrivateKeyBlobId;
		private string			_importPublicKeyBlobId;
        [WriteOnce]
        private BCryptKeySize           _keySize;
        private string          _exportPublicKeyBlobId;
		private string			_exportPrivateKeyBlobId;
        private IKeyBlobConverter        _blobConverter;

        /// <summary>
        /// Null export ids become empty strings. The import ids are left null so that their getters
        /// fall back to the export ids.
        /// </summary>
        private BCryptKeyInfo(BCryptKeySize keySize, string exportPrivateKeyBlobId, string exportPublicKeyBlobId, IKeyBlobConverter blobConverter)
        {
            _keySize					= keySize;
            ExportPublicKeyBlobId		= exportPublicKeyBlobId ?? string.Empty;
            ExportPrivateKeyBlobId	= exportPrivateKeyBlobId ?? string.Empty;
            BlobConverter = blobConverter;
        }
        public BCryptKeySize KeySize
        {
            get { return _keySize; }
        }
        public string ExportPublicKeyBlobId
        {
            get { return _exportPublicKeyBlobId; }
            private set { _exportPublicKeyBlobId = value; }
        }
        public string ExportPrivateKeyBlobId
        {
            get { return _exportPrivateKeyBlobId; }
            private set { _exportPrivateKeyBlobId = value; }
        }
        public string ImportPrivateKeyBlobId
        {
            // The fallback applies only when the value is null. An empty import id set through
            // CreateWithImportIds would be returned as it is.
            get { return _importPrivateKeyBlobId  ??  ExportPrivateKeyBlobId; }
            private set { _importPrivateKeyBlobId = value; }
        }
        public string ImportPublicKeyBlobId
        {
            get { return _importPublicKeyBlobId  ??  ExportPublicKeyBlobId; }
            private set { _importPublicKeyBlobId = value; }
        }
        public IKeyBlobConverter BlobConverter
		{
			get { return _blobConverter; }
			private set { _blobConverter = value; }
		}
		/// <summary>
		/// Every For* method passes a converter, but the private constructor does not require one,
		/// so callers can test for it here.
		/// </summary>
		public bool HasBlobConverter
		{
			get { return BlobConverter != null; }
		}
        public override string ToString()
        {
            return Invariant.Format("KeySize: {0}, ExportBCryptPublicKeyBlobId: {1}, ExportBCryptPrivateKeyBlobId: {2}, ImportBCryptPrivateKeyBlobId: {3}, ImportBCryptPublicKeyBlobId: {4}", KeySize, ExportPublicKeyBlobId, ExportPrivateKeyBlobId, ImportPrivateKeyBlobId, ImportPublicKeyBlobId);
        }

        public static BCryptKeyInfo ForEcc(BCryptComplexName complexName, BCryptKeySize keySize)
		{
			return Create("ECCPRIVATEBLOB", "ECCPUBLICBLOB", keySize, new EccBlobConverter(complexName, keySize));
		}

        public static BCryptKeyInfo ForMlDsa(BCryptComplexName complexName, BCryptKeySize keySize)
		{
			return Create("PQDSAPRIVATEBLOB", "PQDSAPUBLICBLOB", keySize, new MlDsaBlobConverter(complexName));
		}

        public static BCryptKeyInfo ForMlKem(BCryptComplexName complexName, BCryptKeySize keySize)
		{
			return Create("MLKEMPRIVATEBLOB", "MLKEMPUBLICBLOB", keySize, new MlKemBlobConverter(complexName));
		}

        /// <summary>
        /// Ignores complexName and gives the same result as ForDhKeySize.
        /// </summary>
        public static BCryptKeyInfo ForDh(BCryptComplexName complexName, BCryptKeySize keySize)
		{
			return Create("DHPRIVATEBLOB", "DHPUBLICBLOB", keySize, NamedBlobConverter.Dh);
		}

        public static BCryptKeyInfo ForRsa(BCryptKeySize keySize)
		{
			// RSA exports the full private blob but imports the plain private blob; the public
			// blob name is the same both ways.
			return CreateWithImportIds("RSAFULLPRIVATEBLOB", "RSAPUBLICBLOB", "RSAPRIVATEBLOB", "RSAPUBLICBLOB", keySize, NamedBlobConverter.Rsa);
		}

        public static BCryptKeyInfo ForDsa(BCryptKeySize keySize)
		{
			// Sizes up to and including MaxDsaV1 get the DsaV1 converter, and larger sizes get
			// DsaV2.
			IKeyBlobConverter converter	= keySize <= BCryptKeySize.MaxDsaV1 ? NamedBlobConverter.DsaV1 : NamedBlobConverter.DsaV2;

			return Create("DSAPRIVATEBLOB", "DSAPUBLICBLOB", keySize, converter);
		}

        /// <summary>
        /// Prefixes are tried in the order DH, RSA, DSA. Null comes back when none matches or when
        /// the matching parser cannot read a key size.
        /// </summary>
        public static BCryptKeyInfo FromName(string name)
        {
            if (AlgorithmNamePrefix.IsDh(name))
                return DhFromName(name);

            if (AlgorithmNamePrefix.IsRsa(name))
                return RsaFromName(name);

            if (AlgorithmNamePrefix.IsDsa(name))
                return DsaFromName(name);

            return null;
        }

        private static BCryptKeyInfo RsaFromName(string name)
        {
            // A null key size, meaning the name held no usable size, makes the whole lookup return
            // null.
            BCryptKeySize? keySize  = BCryptKeySize.FromName(name);

            return keySize != null ? ForRsa(keySize.Value) : null;
        }

        private static BCryptKeyInfo DhFromName(string name)
        {
            BCryptKeySize? keySize  = BCryptKeySize.FromName(name);

            return keySize != null ? ForDhKeySize(keySize.Value) : null;
        }

        private static BCryptKeyInfo ForDhKeySize(BCryptKeySize keySize)
        {
            return Create("DHPRIVATEBLOB", "DHPUBLICBLOB", keySize, NamedBlobConverter.Dh);
        }

        private static BCryptKeyInfo DsaFromName(string name)
        {
            BCryptKeySize? keySize  = BCryptKeySize.FromName(name);

            return keySize != null ? ForDsa(keySize.Value) : null;
        }

        private static BCryptKeyInfo Create(string exportPrivateKeyBlobId, string exportPublicKeyBlobId, BCryptKeySize keySize, IKeyBlobConverter blobConverter)
		{
			return new BCryptKeyInfo(keySize, exportPrivateKeyBlobId, exportPublicKeyBlobId, blobConverter);
		}

        private static BCryptKeyInfo CreateWithImportIds(string exportPrivateKeyBlobId, string exportPublicKeyBlobId, string importPrivateKeyBlobId, string importPublicKeyBlobId, BCryptKeySize keySize, IKeyBlobConverter blobConverter)
		{
			// The object initializer runs after the constructor, so these import ids replace the
			// null values that the constructor left for the fallback.
			return new BCryptKeyInfo(keySize, exportPrivateKeyBlobId, exportPublicKeyBlobId, blobConverter){ImportPrivateKeyBlobId = importPrivateKeyBlobId, ImportPublicKeyBlobId = importPublicKeyBlobId};
		}
    }
}
