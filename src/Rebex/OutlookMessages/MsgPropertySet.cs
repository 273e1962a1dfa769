/*
 * Each value indexes MsgCustomPropertyNames.SetGuids, which lists the set GUIDs in this order, so
 * members must keep it.
 */
namespace Rebex.OutlookMessages {
  internal enum MsgPropertySet
  {
    None = 0,
    Mapi,
    PublicStrings,
    InternetHeaders,
    Common,
    Address,
    Appointment,
    Meeting,
    Log,
    Messaging,
    Note,
    Rss,
    Task,
    UnifiedMessaging,
    AirSync,
    Sharing,
    CalendarAsistant,
    Attachment,
    Report,
    RemoteMessaging,
  }
}
