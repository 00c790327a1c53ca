/*
 * Declares one filter condition of an embedded mask, which compares an embedded field with a
 * parent field or a fixed value. filterGroup is a plain int, and liveUpdate and filterEmpty are
 * flags.
 */
namespace SelriVex.DAO
{
public abstract class EcmEmbeddedClientMaskConstraintDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract long embeddedMaskFieldId { get; set; }
public abstract string compareType { get; set; }
public abstract long parentMaskFieldId { get; set; }
public abstract string compareValue { get; set; }
public abstract int filterGroup { get; set; }
public abstract bool liveUpdate { get; set; }
public abstract bool filterEmpty { get; set; }
public abstract long EcmEmbeddedClientMaskId { get; set; }
}
}
