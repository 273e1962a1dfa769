/*
 * Declares the enums and the finder interface used to include certificates, check revocation and
 * sign. The long-backed Flags enums OR bits together to report or request several conditions at
 * once. Each plain enum picks a single case.
 */
namespace Rebex.Security.Cryptography.Pkcs
{
    internal enum CertificateIncludeOption
    {
        /// <summary>
        /// LeaveExisting is the only negative member, and a zero default means None.
        /// </summary>
        LeaveExisting = -1,
        None = 0,
        ExcludeRoot = 1,
        EndCertificateOnly = 2,
        WholeChain = 3,
    }

    [System.Flags]
    internal enum CertificateRevocationListStatus : long
    {
        /// <summary>
        /// Valid is zero, so a status counts as valid only when no problem bit is set; for example
        /// TimeNotValid plus SignatureNotValid gives 33.
        /// </summary>
        Valid = 0L,
        TimeNotValid = 1L,
        IssuerMismatch = 2L,
        UnknownCriticalExtension = 4L,
        WrongCrlUpdateTime = 8L,
        WrongIssuerUsage = 16L,
        SignatureNotValid = 32L,
        Malformed = 64L,
    }

    internal interface ICertificateFinder
    {
        System.Security.Cryptography.X509Certificates.X509Chain Find(SubjectIdentifier subjectIdentifier, System.Security.Cryptography.X509Certificates.X509Store additionalStore);
    }

    internal enum PrivateKeyFormat
    {
        Base64Pkcs8 = 0,
        Putty = 1,
        OpenSsh = 2,
        RawPkcs8 = 3,
        NewOpenSsh = 4,
        PPK3 = 5,
    }

    internal enum RevocationCheckStatus
    {
        IssuerMismatch = 1,
        NotSuitable = 2,
        NotRevoked = 3,
        Revoked = 4,
    }

    internal enum RevocationReason
    {
        Unspecified = 0,
        KeyCompromise = 1,
        CACompromise = 2,
        AffiliationChanged = 3,
        Superseded = 4,
        CessationOfOperation = 5,
        CertificateHold = 6,
        /// <summary>
        /// The values skip 7, so a raw 7 matches no member.
        /// </summary>
        RemoveFromCrl = 8,
        PrivilegeWithdrawn = 9,
        AACompromise = 10,
    }

    [System.Flags]
    internal enum SignatureOptions : long
    {
        DisableSignedAttributes = 1L,
        DisableMicrosoftExtensions = 2L,
        DisableSMimeCapabilities = 4L,
        SkipCertificateUsageCheck = 8L,
    }

    [System.Flags]
    internal enum SignatureValidationStatus : long
    {
        CertificateNotValid = 1L,
        CertificateNotAvailable = 2L,
        UnsupportedDigestAlgorithm = 4L,
        UnsupportedSignatureAlgorithm = 8L,
        InvalidSignature = 16L,
        InvalidKeyUsage = 32L,
        ContentTypeMismatch = 64L,
    }

    internal enum SubjectIdentifierType
    {
        Unknown = 0,
        IssuerAndSerialNumber = 1,
        SubjectKeyIdentifier = 2,
        /// <summary>
        /// PublicKey is 4 and 3 is unused, so the numbers do not form a continuous range.
        /// </summary>
        PublicKey = 4,
    }
}
