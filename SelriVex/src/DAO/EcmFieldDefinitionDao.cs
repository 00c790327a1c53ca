/*
 * Declares one field of an index definition with its name, type, size, flags and float bounds.
 */
namespace SelriVex.DAO
{
public abstract class EcmFieldDefinitionDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract long lookupFieldId { get; set; }
/// <summary>
/// EcmClientDataElement finds definitions by name together with EcmIndexDefinitionId. It skips
/// isPrimaryKey fields and AUTOINCREMENT types holding negative values, and it sends remoteId as
/// the value's ecmFieldId.
/// </summary>
public abstract string name { get; set; }
public abstract string type { get; set; }
public abstract int length { get; set; }
public abstract int decimalPlaces { get; set; }
public abstract string currencySign { get; set; }
public abstract bool isSystemField { get; set; }
public abstract bool isPrimaryKey { get; set; }
public abstract bool isHardLinked { get; set; }
public abstract bool isMandatory { get; set; }
public abstract bool isUnique { get; set; }
public abstract bool isMulti { get; set; }
public abstract string multiSeparator { get; set; }
public abstract bool isReadonly { get; set; }
public abstract float minValue { get; set; }
public abstract float maxValue { get; set; }
public abstract string unit { get; set; }
public abstract long EcmIndexDefinitionId { get; set; }
}
}
