/*
 * Gathers compile-time constants: extra enum values cast from plain numbers, single-bit MIME
 * options, curve and SSH algorithm name strings, AEAD size limits, and error texts for MSG and
 * MIME handling. Being const, each value is inlined where it is used. Message strings with {0} or
 * {1} are composite format strings, so string.Format fills them with arguments in that order.
 */
namespace qbmws
{
    internal static class HashingAlgorithmIds
    {
        /// <summary>
        /// The cast lets a plain number travel as a HashingAlgorithmId, because a C# enum accepts
        /// any value of its underlying type, named or not.
        /// </summary>
        public const Rebex.Security.Cryptography.HashingAlgorithmId Additional = (Rebex.Security.Cryptography.HashingAlgorithmId)9;
    }

    internal static class SymmetricKeyAlgorithmIds
    {
        /// <summary>
        /// SymmetricKeyAlgorithmId names 0 through 6, AES to Blowfish, so 7 is the next free value
        /// and has no name of its own; ToString on it prints "7".
        /// </summary>
        public const Rebex.Security.Cryptography.SymmetricKeyAlgorithmId Additional = (Rebex.Security.Cryptography.SymmetricKeyAlgorithmId)7;
    }

    /// <summary>
    /// Each constant is one bit, and its name gives the bit index: 2097152 is 2^21, so Option21
    /// equals 1L &lt;&lt; 21, and Option34 equals 1L &lt;&lt; 34.
    /// </summary>
    internal static class MimeOptionValues
    {
        public const Rebex.Mime.MimeOptions Option21 = (Rebex.Mime.MimeOptions)2097152L;
        public const Rebex.Mime.MimeOptions Option22 = (Rebex.Mime.MimeOptions)4194304L;
        public const Rebex.Mime.MimeOptions Option23 = (Rebex.Mime.MimeOptions)8388608L;
        public const Rebex.Mime.MimeOptions Option30 = (Rebex.Mime.MimeOptions)1073741824L;
        /// <summary>
        /// From Option31 up the values exceed int.MaxValue (2147483647), so these constants compile
        /// only because MimeOptions has a 64-bit underlying type.
        /// </summary>
        public const Rebex.Mime.MimeOptions Option31 = (Rebex.Mime.MimeOptions)2147483648L;
        public const Rebex.Mime.MimeOptions Option32 = (Rebex.Mime.MimeOptions)4294967296L;
        public const Rebex.Mime.MimeOptions Option34 = (Rebex.Mime.MimeOptions)17179869184L;
    }

    /// <summary>
    /// Every name is lowercase, so an ordinal comparison such as == will not match a mixed-case
    /// input like "NistP256".
    /// </summary>
    internal static class CurveNames
    {
        public const string None = "none";
        public const string NistP256 = "nistp256";
        public const string NistP384 = "nistp384";
        public const string NistP521 = "nistp521";
        public const string BrainpoolP256R1 = "brainpoolp256r1";
        public const string BrainpoolP384R1 = "brainpoolp384r1";
        public const string BrainpoolP512R1 = "brainpoolp512r1";
        public const string Secp256K1 = "secp256k1";
        public const string Secp256R1 = "secp256r1";
        public const string Secp384R1 = "secp384r1";
        public const string Secp521R1 = "secp521r1";
        public const string Curve25519 = "curve25519";
        public const string X25519 = "x25519";
        public const string Ed25519 = "ed25519";
    }

    /// <summary>
    /// Holds SSH algorithm strings together with shorter fragments that match parts of them.
    /// </summary>
    internal static class SshAlgorithmNames
    {
        public const string EcdsaPrefix = "ecdsa-";
        /// <summary>
        /// "ecdsa-sha2-nistp256" equals EcdsaPrefix + Sha2 + Separator + CurveNames.NistP256. The
        /// other Ecdsa and Ecdh names, apart from the Oid entries, follow the same pattern with
        /// their own prefix and curve.
        /// </summary>
        public const string EcdsaNistP256 = "ecdsa-sha2-nistp256";
        public const string EcdsaNistP384 = "ecdsa-sha2-nistp384";
        public const string EcdsaNistP521 = "ecdsa-sha2-nistp521";
        public const string EcdsaBrainpoolP256R1 = "ecdsa-sha2-brainpoolp256r1";
        public const string EcdsaBrainpoolP384R1 = "ecdsa-sha2-brainpoolp384r1";
        public const string EcdsaBrainpoolP512R1 = "ecdsa-sha2-brainpoolp512r1";
        public const string EcdsaSecp256K1 = "ecdsa-sha2-secp256k1";
        /// <summary>
        /// Ends in a dotted numeric identifier instead of a curve name, so it cannot be assembled
        /// from CurveNames.
        /// </summary>
        public const string EcdsaSecp256K1Oid = "ecdsa-sha2-1.3.132.0.10";
        public const string EcdsaCurve25519 = "ecdsa-sha2-curve25519";
        public const string EcdhPrefix = "ecdh-";
        public const string EcdhNistP256 = "ecdh-sha2-nistp256";
        public const string EcdhNistP384 = "ecdh-sha2-nistp384";
        public const string EcdhNistP521 = "ecdh-sha2-nistp521";
        public const string EcdhBrainpoolP256R1 = "ecdh-sha2-brainpoolp256r1";
        public const string EcdhBrainpoolP384R1 = "ecdh-sha2-brainpoolp384r1";
        public const string EcdhBrainpoolP512R1 = "ecdh-sha2-brainpoolp512r1";
        public const string EcdhSecp256K1 = "ecdh-sha2-secp256k1";
        public const string EcdhSecp256K1Oid = "ecdh-sha2-1.3.132.0.10";
        public const string EcdhCurve25519 = "ecdh-sha2-curve25519";
        /// <summary>
        /// "ssh-ed25519" is "ssh-" + CurveNames.Ed25519, and no constant holds the "ssh-" fragment
        /// by itself.
        /// </summary>
        public const string SshEd25519 = "ssh-ed25519";
        public const string Curve25519Sha256 = "curve25519-sha256";
        /// <summary>
        /// MlKem and MlDsa are the leading part of each numbered variant. "mlkem768" starts with
        /// MlKem, so a prefix test on MlKem accepts all three sizes.
        /// </summary>
        public const string MlKem = "mlkem";
        public const string MlKem512 = "mlkem512";
        public const string MlKem768 = "mlkem768";
        public const string MlKem1024 = "mlkem1024";
        public const string MlDsa = "mldsa";
        public const string MlDsa44 = "mldsa44";
        public const string MlDsa65 = "mldsa65";
        public const string MlDsa87 = "mldsa87";
        /// <summary>
        /// Each adds "ssh-" to the matching MlDsa constant; for example "ssh-" + MlDsa65 gives
        /// "ssh-mldsa65".
        /// </summary>
        public const string SshMlDsa44 = "ssh-mldsa44";
        public const string SshMlDsa65 = "ssh-mldsa65";
        public const string SshMlDsa87 = "ssh-mldsa87";
        public const string SshDss = "ssh-dss";
        public const string SshRsa = "ssh-rsa";
        /// <summary>
        /// Puts the curve first and the hash name after Separator, unlike the ecdsa names, where
        /// Sha2 comes before the curve.
        /// </summary>
        public const string Ed25519Sha512 = "ed25519-sha512";
        public const string Rsa = "rsa";
        public const string Dsa = "dsa";
        public const string Dh = "dh";
        /// <summary>
        /// Sha2 appears inside names such as "ecdsa-sha2-nistp256", while Md5, Sha1, Sha256, Sha384
        /// and Sha512 each name one function.
        /// </summary>
        public const string Md5 = "md5";
        public const string Sha1 = "sha1";
        public const string Sha2 = "sha2";
        public const string Sha256 = "sha256";
        public const string Sha384 = "sha384";
        public const string Sha512 = "sha512";
        /// <summary>
        /// The same single hyphen that ends EcdsaPrefix and EcdhPrefix.
        /// </summary>
        public const string Separator = "-";
        /// <summary>
        /// The two names differ only in the final key-type word, which matches the tail of SshDss
        /// or SshRsa.
        /// </summary>
        public const string X509v3SignDss = "x509v3-sign-dss";
        public const string X509v3SignRsa = "x509v3-sign-rsa";
    }

    /// <summary>
    /// None of these texts has a placeholder, so each can be passed to an exception as it stands.
    /// </summary>
    internal static class MsgErrorMessages
    {
        public const string PropertyTypeMismatch = "Property data type does not match the type of the value.";
        public const string PropertyExistsWithDifferentType = "The property already exists and uses different data type. Remove the original property first if changing data type is desired.";
        public const string UnsupportedMsgDataType = "Unsupported MSG data type.";
        public const string UnsupportedOverload = "This method is not supported. Use another method overload.";
        public const string EmptyAddress = "The address is empty.";
        public const string AddressMismatch = "Email address and SMTP address must be equal.";
    }

    /// <summary>
    /// A tag size must lie in the inclusive range 8 to 16. TagSize equals MaximumTagSize, so the
    /// default tag sits at the top of that range.
    /// </summary>
    internal static class AeadConstants
    {
        public const int MinimumTagSize = 8;
        public const int MaximumTagSize = 16;
        public const int NonceSize = 12;
        public const int TagSize = 16;
        /// <summary>
        /// Has no placeholders, so every failed check produces the same text.
        /// </summary>
        public const string TagCheckFailed = "Authentication tag check failed.";
    }

    /// <summary>
    /// Texts for MIME parsing, building, signing and encryption. Entries with {0} or {1} go through
    /// string.Format, and a literal brace added to one of them would have to be doubled.
    /// </summary>
    internal static class MimeErrorMessages
    {
        public const string CannotResolveRelativeUrl = "Cannot resolve relative URL, because no parent entitiy has a Content-Location header.";
        public const string InvalidMediaType = "Media type is not valid.";
        /// <summary>
        /// {0} takes the rejected value; "abc" gives "Value 'abc' is not a valid URL."
        /// </summary>
        public const string InvalidUrl = "Value '{0}' is not a valid URL.";
        public const string UnknownTransferEncoding = "Unknown transfer encoding.";
        public const string InvalidArgumentType = "Invalid argument type.";
        public const string InvalidItemType = "Invalid item type in the collection.";
        public const string NullItem = "Null item is present in the collection.";
        public const string EmptyParameterName = "Parameter name is empty.";
        public const string ParameterExists = "Parameter '{0}' already exists.";
        public const string InvalidCharacter = "Invalid character.";
        public const string InvalidMimeVersion = "Invalid MIME version header.";
        public const string HeaderEndsPrematurely = "Header ends prematurely.";
        public const string DigitExpected = "Digit expected.";
        /// <summary>
        /// {0} is the character that was still expected when the header ran out; ')' gives
        /// "...while character ')' was expected."
        /// </summary>
        public const string HeaderEndsPrematurelyExpected = "Header ends prematurely while character '{0}' was expected.";
        /// <summary>
        /// The character that was read comes first and the expected one second: ('x', ';') gives
        /// "Character 'x' read instead of expected character ';'."
        /// </summary>
        public const string UnexpectedCharacter = "Character '{0}' read instead of expected character '{1}'.";
        public const string Base64DecodingError = "Base64 decoding error.";
        public const string QuotedPrintableDecodingError = "Quoted-printable decoding error.";
        public const string HeaderLineTooLong = "Unable to parse mail message, headers contains a line that is too long.";
        public const string HeadersEndWithInvalidLine = "Unable to parse mail message, headers end with an invalid line.";
        public const string NoBodyFound = "Unable to parse mail message, no body was found.";
        public const string NoHeadersAndNoBody = "Unable to parse mail message, no headers and no body found.";
        public const string MessageIsMsgFormat = "The mail message is not in MIME format, but uses Outlook .MSG format. Use MailMessage object instead.";
        public const string UnknownMessageItem = "Unknown message item encountered.";
        public const string EmptyHeaderName = "Header name is empty.";
        public const string ListChanged = "Enumerated list has been changed.";
        public const string MoveNextNotCalled = "MoveNext has not been called yet on this enumerator.";
        public const string CannotAddSubpart = "Cannot add a subpart to an entity of type '{0}'.";
        public const string CircularDependency = "Adding this entity to the list would lead to circular dependency.";
        public const string ChildOfAnotherParent = "The entity is already a child of another parent.";
        public const string ChildOfThisParent = "The entity is already a child of this parent.";
        public const string NotAsciiString = "Not an ASCII string.";
        public const string MissingBoundary = "Missing boundary parameter.";
        public const string InvalidEncodingForEntity = "Cannot use '{0}' encoding for '{1}' entity.";
        public const string InvalidTextCharacters = "Body contains characters that are invalid for text.";
        public const string CharactersNotEncodable = "Body contains characters that cannot be encoded by the selected transfer encoding. Consider using Base64 or QuotedPrintable transfer encoding.";
        public const string LinesTooLong = "Body contains lines that are too long. Consider using Base64 or QuotedPrintable transfer encoding.";
        public const string MediaTypeNotText = "Media type '{0}' is not appropriate for text.";
        public const string InvalidEnvelopeIdCharacter = "Invalid character in envelope ID at position {0}.";
        /// <summary>
        /// The text treats {0} as the excess over 100, so a 104-character ID is reported with the
        /// argument 4.
        /// </summary>
        public const string EnvelopeIdTooLong = "Supplied envelope ID exceeds the maximum allowed length (100) by {0} characters.";
        /// <summary>
        /// The placeholders appear out of order. {0} is the position and {1} is the character code
        /// as two uppercase hex digits, so (7, 10) gives "Invalid character (0x0A) at position 7."
        /// </summary>
        public const string InvalidCharacterAtPosition = "Invalid character (0x{1:X2}) at position {0}.";
        public const string UnknownCharset = "Unknown charset.";
        public const string EmptyPath = "Path is empty.";
        public const string EmptyMessageId = "Message ID is empty.";
        public const string UnspecifiedError = "Unspecified MIME error.";
        public const string ReadOnlyMessage = "Cannot change read-only message.";
        public const string NonLeafContentStream = "Accessing content stream of non-leaf entities is not supported.";
        public const string ContentStreamInUse = "Cannot access entity content stream because it is currently in use. Make sure to call the Close method on streams returned by MimeEntity.GetContentStream.";
        public const string FileContentNotWritable = "File-based content is not writable.";
        public const string ContentNotWritable = "Content is not writable.";
        public const string SignedMessageReadOnly = "Signed message is always read-only.";
        /// <summary>
        /// This text and NotEncryptedYet each name the call, Sign or Encrypt, that the text says
        /// must come before saving or sending.
        /// </summary>
        public const string SignatureMissing = "Signature for one or more signed entities is missing. Make sure to call the Sign method prior to saving or sending the message.";
        public const string NotEncryptedYet = "One or more entities to be encrypted were not encrypted yet. Make sure to call the Encrypt method prior to saving or sending the message.";
        public const string InvalidSignatureStyle = "Specified signature style is not valid for the this entity.";
        public const string UnknownSignatureStyle = "Specified signature style is unknown.";
        public const string NoEncryptedContent = "Unable to encrypt or decrypt an entity that does not have encrypted content.";
        public const string NoSignedContent = "Unable to sign or validate entity that does not have signed content.";
        public const string AlreadySigned = "The content of this entity is already signed.";
        public const string AlreadyEncrypted = "The content of this entity is already encrypted.";
        public const string NotEncrypted = "The content of this entity is not encrypted.";
        public const string NoRecipients = "One or more recipients have to be specified to be able to encrypt the message.";
        public const string NoSigners = "One or more signers have to be specified to be able to sign the message.";
        public const string CertificateCannotEncrypt = "{0} certificate cannot be used to encrypt data.";
        public const string UnsupportedCertificateKeyType = "Unsupported certificate key type '{0}'.";
        /// <summary>
        /// {0} is the hashing algorithm and {1} the certificate, and PaddingSchemeNotUsable uses
        /// the same order with a padding scheme in place of the algorithm.
        /// </summary>
        public const string HashingAlgorithmNotUsable = "The {0} signature hashing algorithm cannot be used with {1} certificate.";
        public const string PaddingSchemeNotSupported = "The {0} padding scheme is not supported.";
        public const string PaddingSchemeNotUsable = "The {0} padding scheme cannot be used with {1} certificate.";
        public const string UnsupportedSignatureFormat = "Unsupported signature format '{0}'.";
        public const string InvalidEncryptionAlgorithm = "Invalid encryption algorithm.";
        public const string InvalidAesKeyLength = "Invalid AES key length.";
    }
}
