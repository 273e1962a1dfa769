/*
 * Declares two CSS elements built from a ControlWordInfo, a string hash, and many enumerations,
 * flag sets and small interfaces across the mail, MIME, I/O, logging and certificate namespaces.
 * CellElement stores a cell's row, column, span and a ParagraphAlignment parent. TableElement
 * emits a fixed CSS rule. Both pass their ControlWordInfo to CssElement and override ToCss.
 * StringHasher stands alone, and the enums hold no behavior. Many enums pin explicit numbers, so
 * their values, not their declaration order, carry meaning.
 */
namespace qbmws {
  using System ;
  using System.IO ;
  using Rebex ;
  using Rebex.IO ;
  using Rebex.Mail ;
  using Rebex.Mime ;
  using Rebex.Mime.Headers ;
  using Rebex.Security.Certificates ;
  internal partial class CellElement:CssElement
  {
    /// <summary>
    /// Owner reference typed as ParagraphAlignment; it is set only through Parent and the setter
    /// performs no checks.
    /// </summary>
    private ParagraphAlignment parent;
    private int column ;
    private int row ;
    /// <summary>
    /// Column, Row and Span are plain storage: any int is accepted, including zero or negative
    /// values, because the setters do no validation.
    /// </summary>
    private int span ;
    public ParagraphAlignment Parent
    {
      get
      {
        return this.parent;
      }
      set
      {
        this.parent = value;
      }
    }
    public int Column
    {
      get
      {
        return this.column ;
      }
      set
      {
        this.column = value ;
      }
    }
    public int Row
    {
      get
      {
        return this.row ;
      }
      set
      {
        this.row = value ;
      }
    }
    public int Span
    {
      get
      {
        return this.span ;
      }
      set
      {
        this.span = value ;
      }
    }
    /// <summary>
    /// Hands controlWordInfo straight to CssElement; the position fields start at 0 and parent at
    /// null until a caller assigns them.
    /// </summary>
    public CellElement(ControlWordInfo controlWordInfo):base(controlWordInfo)
    {
    }
    /// <summary>
    /// Returns an empty string, so a cell adds no CSS declarations of its own through this method.
    /// </summary>
    internal override string ToCss()
    {
      return "" ;
    }
  }
}
namespace qbmws {
  using System ;
  using System.IO ;
  using Rebex ;
  using Rebex.IO ;
  using Rebex.Mail ;
  using Rebex.Mime ;
  using Rebex.Mime.Headers ;
  using Rebex.Security.Certificates ;
  internal class TableElement:CssElement
  {
    public TableElement(ControlWordInfo controlWordInfo):base(controlWordInfo)
    {
    }
    /// <summary>
    /// Always returns the same rule: no border style, zero spacing, and collapsed borders so
    /// adjacent cell borders merge rather than doubling.
    /// </summary>
    internal override string ToCss()
    {
      return "border-style:none; border-spacing:0pt; border-collapse:collapse;" ;
    }
  }
  internal sealed class StringHasher {
    /// <summary>
    /// Computes the 32-bit FNV-1a hash, using the well-known offset basis 2166136261 and prime
    /// 16777619.
    /// </summary>
    internal static uint ComputeHash(string inputString)
    {
      uint hash = 0 ;
      // A null input skips the loop and yields 0. An empty string yields the offset basis
      // 2166136261 unchanged.
      if (inputString != null) {
        hash = 2166136261U ;
        int i ;
        for (i = 0 ; i < inputString.Length ; i = i + 1)
        {
          // XOR comes before the multiply, the FNV-1a order. Each char is a 16-bit UTF-16 unit
          // mixed whole, so non-ASCII text hashes differently from byte-wise FNV-1a. The product
          // wraps modulo 2^32 in the default unchecked context. Example "a" (97): 0x811C9DC5 ^
          // 0x61 = 0x811C9DA4, times 16777619 gives 0xE40C292C.
          hash = (inputString[i] ^ hash) * 16777619U ;
        }
      }
      return hash ;
    }
  }
}
namespace Rebex {
  using System ;
  
  /// <summary>
  /// Contract for a log sink. Level is a read-write threshold, and the second Write overload adds a
  /// byte range (buffer, offset, length) next to the text message.
  /// </summary>
  internal interface ILogWriter
  {
    LogLevel Level
    {
      set;
      get;
    }
    void Write(LogLevel level, Type objectType, int objectId, string area, string message) ;
    
    void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length) ;
    
  }
}
namespace Rebex {
  using System ;
  
  /// <summary>
  /// Exposes a get-only ILogWriter so a component can hand out its writer through this interface.
  /// </summary>
  internal interface ILogWriterProvider
  {
    ILogWriter LogWriter
    {
      get;
    }
    
  }
}
namespace Rebex {
  internal enum IntervalBoundMode
  {
    Include,
    Exclude,
  }
}
namespace Rebex {
  /// <summary>
  /// Levels rise in steps of 10 by severity. Off is int.MaxValue, so it is above every other level
  /// and compares greater than any of them.
  /// </summary>
  internal enum LogLevel
  {
    Verbose = 10,
    Debug = 20,
    Info = 30,
    Error = 40,
    Off = 2147483647,
  }
}
namespace Rebex {
  internal enum SortingOrder
  {
    Ascending,
    Descending,
  }
}
namespace Rebex {
  /// <summary>
  /// Only 0, 1, 2 and 5 are defined; TwoSeconds is 2 and Days is 5, so the numbers are not
  /// contiguous.
  /// </summary>
  internal enum TimeComparisonGranularity
  {
    None,
    Seconds,
    TwoSeconds = 2,
    Days = 5,
  }
}
namespace Rebex.IO {
  internal enum ActionOnExistingFiles {
    ThrowException,
    SkipAll,
    OverwriteAll,
    OverwriteOlder,
    OverwriteDifferentSize,
    ResumeIfPossible,
    Rename,
    OverwriteDifferentChecksum,
  }
}
namespace Rebex.IO {
  /// <summary>
  /// Members are declared out of numeric order. SHA384 and SHA512 take 4 and 5 implicitly after
  /// SHA256 = 3. SHA1 through SHA512 and MD5 have the same numbers as the matching
  /// HashingAlgorithmId names, and CRC32 = 9 has no counterpart there.
  /// </summary>
  internal enum ChecksumAlgorithm {
    SHA1 = 1,
    SHA256 = 3,
    SHA384,
    SHA512,
    MD5 = 7,
    SHA224 = 2,
    CRC32 = 9,
  }
}
namespace Rebex.IO {
  internal enum DeleteProgressState
  {
    FileDeleting = 1,
    FileDeleted,
    DirectoryProcessing,
    DirectoryDeleted,
    DeleteCompleted,
  }
}
namespace Rebex.IO {
  internal enum FileSetMatchMode
  {
    MatchFile = 1,
    MatchDirectory,
    TraverseDirectory,
  }
}
namespace Rebex.IO {
  internal enum FileSystemItemComparerType
  {
    Name,
    Length,
    CreationTime,
    LastWriteTime,
    LastAccessTime,
    FileType,
  }
}
namespace Rebex.IO {
  using System ;
  using System.Reflection ;
  
  [Obfuscation(Exclude=true)]
  internal enum FilesystemExceptionStatus
  {
    /// <summary>
    /// Values run contiguously from 0 to 15, and Unspecified is the default of an uninitialized
    /// field of this type.
    /// </summary>
    Unspecified = 0,
    FileNotFound = 1,
    PathNotFound = 2,
    AccessDenied = 3,
    InvalidHandle = 4,
    SeekFault = 5,
    WriteFault = 6,
    ReadFault = 7,
    SharingViolation = 8,
    DiskFull = 9,
    AlreadyExists = 10,
    OpenFailed = 11,
    InvalidPath = 12,
    DirectoryNotEmpty = 13,
    OperationCanceled = 14,
    CustomError = 15,
  }
}
namespace Rebex.IO {
  using System ;
  
  [Flags]
  internal enum ItemDateTimes
  {
    None = 0,
    CreationTime = 1,
    LastWriteTime = 2,
    LastAccessTime = 4,
    /// <summary>
    /// All equals CreationTime | LastWriteTime | LastAccessTime (1 + 2 + 4).
    /// </summary>
    All = 7,
  }
}
namespace Rebex.IO {
  internal enum ItemType
  {
    File,
    Directory,
    Device,
    Offline,
  }
}
namespace Rebex.IO {
  internal enum LinkProcessingMode
  {
    FollowLinks,
    SkipLinks,
    ThrowExceptionOnLinks,
  }
}
namespace Rebex.IO {
  internal enum LinkType {
    Symbolic,
    Hard,
  }
}
namespace Rebex.IO {
  internal enum MoveMode
  {
    All,
    FilesOnly,
  }
}
namespace Rebex.IO {
  /// <summary>
  /// Each condition is a distinct bit and None is 0, so several conditions can be combined with
  /// bitwise OR and tested with AND.
  /// </summary>
  internal enum OverwriteCondition {
    None = 0,
    SizeDiffers = 1,
    Older = 2,
    ChecksumDiffers = 4,
  }
}
namespace Rebex.IO {
  internal enum TransferAction
  {
    Uploading = 1,
    Downloading = 2,
    Deleting = 3,
    Listing = 4,
  }
}
namespace Rebex.IO {
  internal enum TransferMethod
  {
    Copy,
    Move,
  }
}
namespace Rebex.IO {
  /// <summary>
  /// Every reaction is its own power of two from 1 to 0x80, so values can be combined and tested
  /// bitwise.
  /// </summary>
  internal enum TransferProblemReaction {
    Cancel = 1,
    Fail = 2,
    Skip = 4,
    Retry = 8,
    Overwrite = 0x10,
    Rename = 0x20,
    Resume = 0x40,
    FollowLink = 0x80,
  }
}
namespace Rebex.IO {
  internal enum TransferProgressState
  {
    DirectoryProcessing = 1,
    FileTransferring,
    FileTransferred,
    DataBlockProcessed,
    TransferCompleted,
  }
}
namespace Rebex.IO {
  internal enum TraversalMode
  {
    Recursive,
    NonRecursive,
    MatchFilesShallow,
    MatchFilesDeep,
  }
}
namespace Rebex.IO {
  internal enum TraversingState
  {
    HierarchyRetrieving = 1,
    HierarchyRetrieved,
    DirectoryRetrieving,
    DirectoryRetrieved,
  }
}
namespace Rebex.Mail {
  using System ;
  using System.ComponentModel ;
  
  internal enum MailEncryptionAlgorithm
  {
    /// <summary>
    /// None (-2) and Unsupported (-1) sit below the real algorithms, which start at 0 with
    /// TripleDES.
    /// </summary>
    None = -2,
    Unsupported = -1,
    TripleDES,
    DES,
    RC2,
    /// <summary>
    /// GOST_28147_89 still holds value 3 and is hidden from editors and marked obsolete, so AES128
    /// remains 4 and later members keep their numbers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This algorithm is no longer supported.", false)]
    [Browsable(false)]
    GOST_28147_89,
    AES128,
    AES192,
    AES256,
    AES128GCM,
    AES192GCM,
    AES256GCM,
    ChaCha20Poly1305,
  }
}
namespace Rebex.Mail {
  internal enum MailEncryptionPaddingScheme
  {
    Default,
    Pkcs1,
    Oaep,
  }
}
namespace Rebex.Mail {
  internal enum MailFormat
  {
    Mime = 0,
    OutlookMsg,
  }
}
namespace Rebex.Mail {
  internal enum MailHashingAlgorithm
  {
    Default,
    SHA1,
    SHA224,
    SHA256,
    SHA384,
    SHA512,
    MD4,
    MD5,
  }
}
namespace Rebex.Mail {
  internal enum MailPriority
  {
    /// <summary>
    /// Low is -1 and Normal is 0, so a default-initialized value means Normal. MimePriority uses
    /// the same three numbers.
    /// </summary>
    Low = -1,
    Normal,
    High,
  }
}
namespace Rebex.Mail {
  using System ;
  
  [Flags]
  internal enum MailReplyOptions {
    None = 0,
    ReplyAll = 1,
  }
}
namespace Rebex.Mail {
  internal enum MailServerType {
    None = 0,
    Iis = 1,
  }
}
namespace Rebex.Mail {
  internal enum MailSignaturePaddingScheme
  {
    Default,
    Pkcs1,
    Pss,
  }
}
namespace Rebex.Mail {
  using System ;
  
  [Flags]
  internal enum MailSignatureStatus
  {
    /// <summary>
    /// No member has value 0, so a status with no problems reported is 0, and each problem adds one
    /// bit.
    /// </summary>
    CertificateNotValid = 1,
    CertificateNotAvailable = 2,
    SignatureNotValid = 4,
    MissingSender = 8,
    SenderSignatureMissing = 0x10,
  }
}
namespace Rebex.Mail {
  internal enum MailSignatureStyle
  {
    None = 0,
    Detached,
    Enveloped,
  }
}
namespace Rebex.Mail {
  using System ;
  
  [Flags]
  internal enum MailSignatureValidationOptions
  {
    /// <summary>
    /// There is no None member; 0 means no option is set and every check is performed.
    /// </summary>
    SkipHeaderCheck = 1,
    SkipCertificateCheck = 2,
    IgnoreMissingNonSenderOriginators = 4,
  }
}
namespace Rebex.Mail {
  internal enum ReplyBodyTransformation
  {
    None,
    KeepOriginal,
    Attachment,
  }
}
namespace Rebex.Mail {
  internal enum RtfProcessingMode
  {
    Default,
    TreatAsAttachment,
    Legacy,
  }
}
namespace Rebex.Mime {
  internal enum MimeEntityKind
  {
    Body,
    Multipart,
    Message,
    Signed,
    Enveloped,
  }
}
namespace Rebex.Mime {
  internal enum MimeExceptionStatus
  {
    UnspecifiedError = 0,
    MessageParserError = 1,
    HeaderParserError = 2,
    OperationError = 3,
  }
}
namespace Rebex.Mime {
  internal enum MimePriority
  {
    Low = -1,
    Normal,
    High,
  }
}
namespace Rebex.Mime {
  internal enum MimeSignatureStyle
  {
    None = 0,
    Detached,
    Enveloped,
  }
}
namespace Rebex.Mime {
  internal enum MimeUnparsableHeaderSeverity
  {
    Warning,
    Error,
  }
}
namespace Rebex.Mime {
  internal enum MimeUnparsableHeaderStatus
  {
    UnableToParse,
    UnknownCharset,
  }
}
namespace Rebex.Mime {
  /// <summary>
  /// Unknown is -1, so QuotedPrintable, not Unknown, is the default value 0.
  /// </summary>
  internal enum TransferEncoding
  {
    Unknown = -1,
    QuotedPrintable,
    Base64,
    SevenBit,
    EightBit,
    Binary,
  }
}
namespace Rebex.IO.FileSystem {
  internal enum FileSystemType {
    ReadOnly = 1,
    ReadWrite = 2,
  }
}
namespace Rebex.IO.FileSystem {
  using System ;
  
  [Flags]
  internal enum NodeContentAccess
  {
    Read = 1,
    Write = 2,
    /// <summary>
    /// ReadWrite equals Read | Write.
    /// </summary>
    ReadWrite = 3,
  }
}
namespace Rebex.IO.FileSystem {
  using System ;
  
  [Flags]
  internal enum NodeType {
    None = 0,
    File = 2,
    Directory = 4,
    Link = 8,
    /// <summary>
    /// All is -1, which sets every bit, so it includes File, Directory and Link. File starts at 2,
    /// not 1.
    /// </summary>
    All = -1,
  }
}
namespace Rebex.Mime.Headers {
  using System.IO ;
  
  /// <summary>
  /// A header can write its own encoded form to a TextWriter and produce another IHeader through
  /// Clone.
  /// </summary>
  internal interface IHeader
  {
    void Encode(TextWriter writer) ;
    
    IHeader Clone() ;
    
  }
}
namespace Rebex.Security.Authentication {
  internal enum ChannelBindingType {
    Invalid = 0,
    TlsUnique = 1,
    TlsServerEndPoint = 2,
  }
}
namespace Rebex.Security.Authentication {
  using System ;
  
  [Flags]
  internal enum SspiCredentialUsage {
    Inbound = 1,
    Outbound = 2,
  }
}
namespace Rebex.Security.Authentication {
  internal enum SspiDataRepresentation {
    /// <summary>
    /// Native is 16 and Network is 0, so a default-initialized value is Network.
    /// </summary>
    Native = 16,
    Network = 0,
  }
}
namespace Rebex.Security.Authentication {
  using System ;
  
  [Flags]
  internal enum SspiRequirements
  {
    /// <summary>
    /// Each requirement is a single bit, so several can be requested together with bitwise OR.
    /// </summary>
    Delegation = 1,
    MutualAuthentication = 2,
    Confidentiality = 16,
    Connection = 2048,
    Integrity = 65536,
  }
}
namespace Rebex.Security.Certificates {
  using System ;
  
  internal enum CertificateChainEngine
  {
    CurrentUser,
    LocalMachine,
    [Obsolete("CertificateChainEngine.Native has been deprecated. Use Rebex.Common.Native assembly instead.", false)]
    Native,
    /// <summary>
    /// Auto is -1 and sits outside the contiguous 0 to 2 range of the other engines.
    /// </summary>
    Auto = -1,
  }
}
namespace Rebex.Security.Certificates {
  using System ;
  
  [Flags]
  internal enum CertificateFindOptions : long
  {
    None = 0L,
    HasPrivateKey = 1L,
    IsTimeValid = 2L,
    ClientAuthentication = 4L,
    ServerAuthentication = 8L,
    IncludeSubordinateAuthorities = 16L,
  }
}
namespace Rebex.Security.Certificates {
  using System ;
  
  [Flags]
  internal enum CertificateFindType : long
  {
    SubjectKeyIdentifier = 0L,
  }
}
namespace Rebex.Security.Certificates {
  internal enum CertificateFormat
  {
    Der = 1,
    Base64Der,
    Pfx,
  }
}
namespace Rebex.Security.Certificates {
  internal enum CertificateStoreLocation
  {
    None = 0,
    /// <summary>
    /// Every location is a small number shifted left by 16 bits, such as CurrentUser = 1 &lt;&lt;
    /// 16 and LocalMachine = 2 &lt;&lt; 16.
    /// </summary>
    CurrentUser = 0x10000,
    LocalMachine = 0x20000,
    CurrentService = 0x40000,
    Services = 0x50000,
    Users = 0x60000,
    CurrentUserGroupPolicy = 0x70000,
    LocalMachineGroupPolicy = 0x80000,
    LocalMachineEnterprise = 0x90000,
  }
}
namespace Rebex.Security.Certificates {
  internal enum CertificateStoreName
  {
    None,
    AddressBook,
    AuthRoot,
    CertificateAuthority,
    Disallowed,
    My,
    Root,
    TrustedPeople,
    TrustedPublisher,
    WebHosting,
  }
}
namespace Rebex.Security.Certificates {
  internal enum CertificateStoreOpenFlags
  {
    ReadOnly = 0,
    ReadWrite = 1,
  }
}
namespace Rebex.Security.Certificates {
  internal enum KeyAlgorithm
  {
    Unsupported = -1,
    RSA = 0,
    DSA = 1,
    ECDsa = 3,
    ED25519 = 4,
    MLDsa = 5,
  }
}
namespace Rebex.Security.Certificates {
  using System ;
  
  [Flags]
  internal enum KeySetOptions {
    Exportable = 1,
    UserProtected = 2,
    MachineKeySet = 0x20,
    UserKeySet = 0x1000,
    PersistKeySet = 0x8000,
    AlwaysCng = 0x200,
    PreferCng = 0x100,
  }
}
namespace Rebex.Security.Certificates {
  using System ;
  
  [Flags]
  internal enum KeyUses
  {
    /// <summary>
    /// The first eight uses each take one bit of the low byte, from 0x80 down to 0x01. DecipherOnly
    /// is the only use in the next byte, at 0x8000.
    /// </summary>
    DigitalSignature = 0x80,
    NonRepudiation = 0x40,
    KeyEncipherment = 0x20,
    DataEncipherment = 0x10,
    KeyAgreement = 0x08,
    KeyCertSign = 0x04,
    CrlSign = 0x02,
    EncipherOnly = 0x1,
    DecipherOnly = 0x8000,
  }
}
namespace Rebex.Security.Certificates {
  internal enum SignatureHashAlgorithm
  {
    Unsupported = -1,
    MD5 = 0,
    SHA1,
    MD5SHA1,
    /// <summary>
    /// No member has value 3, and SHA256 jumps to 4. The later members continue from there, ending
    /// with SHA224 = 8.
    /// </summary>
    SHA256 = 4,
    SHA384,
    SHA512,
    MD4,
    SHA224,
  }
}
namespace Rebex.Security.Cryptography {
  using System ;
  using System.Runtime.InteropServices ;
  
  /// <summary>
  /// Fields use the usual Diffie-Hellman names: P is the prime modulus, G the generator, X the
  /// private value and Y the public value. All four are byte arrays and may be null in a default
  /// instance.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  [Serializable]
  internal struct DiffieHellmanParameters
  {
    public byte[] P;
    public byte[] G;
    public byte[] X;
    public byte[] Y;
  }
}
namespace Rebex.Security.Cryptography {
  internal enum AsymmetricKeyAlgorithmId
  {
    /// <summary>
    /// The numbers have gaps: nothing is 2 or 4, so values are not positions in a list.
    /// </summary>
    RSA = 0,
    DSA = 1,
    DiffieHellman = 3,
    ECDsa = 5,
    ECDH = 6,
    EdDsa = 7,
    MLDsa = 8,
  }
}
namespace Rebex.Security.Cryptography {
  internal enum AsymmetricKeyFormat
  {
    ECPrivateKey = 1,
    RawPublicKey = 2,
    RawPrivateKey = 3,
  }
}
namespace Rebex.Security.Cryptography {
  internal enum EncryptionPaddingScheme
  {
    Default,
    Pkcs1,
    Oaep,
  }
}
namespace Rebex.Security.Cryptography {
  internal enum HashingAlgorithmId
  {
    /// <summary>
    /// The identifiers run from 1 to 7 with no zero member, so a default-initialized value matches
    /// no named algorithm.
    /// </summary>
    SHA1 = 1,
    SHA224 = 2,
    SHA256 = 3,
    SHA384 = 4,
    SHA512 = 5,
    MD4 = 6,
    MD5 = 7,
  }
}
