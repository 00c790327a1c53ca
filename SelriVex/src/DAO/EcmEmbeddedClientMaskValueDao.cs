/*
 * Declares a target field and value for an embedded mask, with calculateValue stored beside them
 * as a flag.
 */
namespace SelriVex.DAO
{
public abstract class EcmEmbeddedClientMaskValueDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract long targetFieldId { get; set; }
public abstract string targetValue { get; set; }
public abstract bool calculateValue { get; set; }
public abstract long EcmEmbeddedClientMaskId { get; set; }
}
}
