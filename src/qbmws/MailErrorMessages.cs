namespace qbmws {
using System;
using System.Reflection;
/// <summary>
/// Holds only constant error texts. Const values are copied into each calling site at compile time,
/// so a changed text takes effect only where that code is rebuilt.
/// </summary>
internal sealed class MailErrorMessages {
  public const string InvalidArgumentType = @"Invalid argument type.";
  public const string InvalidCollectionItemType = @"Invalid item type in the collection.";
  public const string NullCollectionItem = @"Null item is present in the collection.";
  public const string PickupDirectoryUndetermined = @"Unable to determine pickup directory. Please specify it manually.";
  /// <summary>
  /// The text holds a {0} placeholder and needs one argument when formatted; used raw, the braces
  /// show up in the error text.
  /// </summary>
  public const string PickupDirectoryNotFound = @"Pickup directory '{0}' not found.";
  /// <summary>
  /// {0} takes the position of the offending character in the file name.
  /// </summary>
  public const string InvalidFileNameCharacter = @"Invalid file name (character at position {0}).";
  public const string StreamNotWritable = @"Stream is not writable.";
  /// <summary>
  /// {0} takes the rejected UUEncode line itself.
  /// </summary>
  public const string UUEncodeLengthNotEncoded = @"Invalid UUEncode line '{0}'. Declared data length not encoded.";
  public const string UUEncodeLengthNotMultipleOfFour = @"Invalid UUEncode line '{0}'. Data length is not a multiple of 4.";
  public const string UnspecifiedMailError = @"Unspecified mail error.";
  public const string ServerTypeNotSpecified = @"Server type not specified.";
  public const string ReadOnlyMessage = @"Cannot change read-only message.";
  public const string CircularEmbeddedMessage = @"Adding this embedded message to the list would lead to circular dependency.";
  public const string EmbeddedMessageStreamNotWritable = @"Accessing writable content stream of attached embedded message is not supported.";
  public const string MimeTreeNotParsed = @"Modifying message content is not possible for messages loaded without parsing the MIME tree.";
  public const string InvalidTnefMessage = @"Invalid TNEF message.";
  public const string InvalidTnefMessagePart = @"Invalid TNEF message part.";
  public const string TnefAttachmentDataTruncated = @"Invalid TNEF message (not enough data of attachment part).";
  public const string UnknownTnefEmbeddedObject = @"Unknown TNEF embedded object.";
  public const string UnknownTnefType = @"Unknown TNEF type.";
  public const string InvalidTnefMultiValue = @"Invalid TNEF multi value.";
  public const string TnefOleDateNotSupported = @"TNEF OLE DATE not supported yet.";
  public const string UnknownTnefCompressionTag = @"Unknown TNEF compression type tag.";
  public const string MsgConstructionError = @"Error while constructing compound MSG file.";
  public const string MsgParsingError = @"Error while parsing compound MSG file.";
  public const string InvalidSignatureStyle = @"Invalid signature style.";
  public const string CannotValidateUnsigned = @"Cannot validate a message that is not signed.";
  public const string MessageNotSigned = @"The message is not signed.";
  public const string MessageAlreadySigned = @"The message has already been signed.";
  public const string MessageNotEncrypted = @"The message is not encrypted.";
  public const string MessageAlreadyEncrypted = @"The message has already been encrypted.";
  public const string SignedContentModified = @"Cannot save or encrypt the message because the signed content has been modified. Remove the signature first.";
  public const string NoRecipientsForEncryption = @"One or more recipients have to be specified to be able to encrypt the message.";
  public const string NoSignersForSigning = @"One or more signers have to be specified to be able to sign the message.";
  public const string InvalidEncryptionAlgorithm = @"Invalid encryption algorithm.";
  public const string MissingEnvelopedContentInfo = @"Missing enveloped content info. This should never happen.";
  /// <summary>
  /// The private constructor stops anyone from creating an instance, since the class only holds
  /// constants.
  /// </summary>
  private MailErrorMessages() {
  }
}
}
namespace Rebex.Mail {
using System;
using System.Reflection;
/// <summary>
/// Represents an exception which occurs when an error occurs while working with a MS Outlook Message file.
/// </summary>
[Serializable()]
internal class MsgMessageException : Exception {
  /// <summary>
  /// Initializes a new instance of the <see cref="MsgMessageException"/> class with the specified message.
  /// </summary>
  public MsgMessageException(string message): base(message) {
  }
  /// <summary>
  /// Initializes a new instance of the <see cref="MsgMessageException"/> class with the specified message and inner exception.
  /// </summary>
  public MsgMessageException(string message,Exception innerException): base(message,innerException) {
  }
  /// <summary>
  /// Builds the text from format and args through qbmws.Invariant.Format. A call with a string and a
  /// single Exception binds to the (string, Exception) constructor instead, so that exception
  /// becomes InnerException rather than a format argument.
  /// </summary>
  internal MsgMessageException(string format,params object[] args): base(qbmws.Invariant.Format(format,args)) {
  }
  /// <summary>
  /// Returns a new, unthrown instance with innerException attached; the caller decides whether to
  /// throw it.
  /// </summary>
  internal static MsgMessageException Create(string message,System.Exception innerException) {
    return new MsgMessageException(message,innerException);
  }
  /// <summary>
  /// Initializes a new instance of the <see cref="MsgMessageException"/> class.
  /// </summary>
  /// <param name="info">The data required to serialize or deserialize an object.</param>
  /// <param name="context">Describes the source and destination of a given serialized stream, and provides an additional caller-defined context.</param>
  protected MsgMessageException(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext context): base(info,context) {
  }
}
}
