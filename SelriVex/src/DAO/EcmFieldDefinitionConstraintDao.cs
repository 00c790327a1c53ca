/*
 * Declares a filter condition for a field definition's lookup, with its own compare field or value
 * and filter group, owned through EcmFieldDefinitionId.
 */
namespace SelriVex.DAO
{
public abstract class EcmFieldDefinitionConstraintDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract long lookupFieldId { get; set; }
public abstract string chooseValue { get; set; }
public abstract long compareFieldId { get; set; }
public abstract string compareValue { get; set; }
public abstract int filterGroup { get; set; }
public abstract bool filterEmpty { get; set; }
public abstract long EcmFieldDefinitionId { get; set; }
}
}
