/*
 * Declares an index definition with its sync flags, and lastSync is stored as a string rather than
 * a date type.
 */
namespace SelriVex.DAO
{
public abstract class EcmIndexDefinitionDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract long defaultMaskId { get; set; }
public abstract bool inSync { get; set; }
public abstract bool allowSync { get; set; }
public abstract string name { get; set; }
public abstract long barcodeFieldId { get; set; }
public abstract string lastSync { get; set; }
public abstract bool syncError { get; set; }
}
}
