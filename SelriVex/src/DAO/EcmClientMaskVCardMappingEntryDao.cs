/*
 * Declares a string key mapped to a long value, owned through EcmClientMaskActionId, with no
 * remoteId.
 */
namespace SelriVex.DAO
{
public abstract class EcmClientMaskVCardMappingEntryDao : EcmDao
{
public abstract string key { get; set; }
public abstract long value { get; set; }
public abstract long EcmClientMaskActionId { get; set; }
}
}
