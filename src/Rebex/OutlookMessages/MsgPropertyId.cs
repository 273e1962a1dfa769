/*
 * Numeric LIDs of named properties, compared with the Lid of entries in the named-property map.
 */
namespace Rebex.OutlookMessages {
  internal enum MsgPropertyId {
    FileUnder = 32773,
    InternetAccountName = 34176,
    InternetAccountStamp = 34177,
    WorkAddress = 32795,
    WorkAddressCity = 32838,
    WorkAddressCountry = 32841,
    WorkAddressState = 32839,
    WorkAddressStreet = 32837,
  }
}
