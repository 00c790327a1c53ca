/*
 * Declares one field column of a global client filter with its position, width, visible and
 * searchable flags, and its field id.
 */
namespace SelriVex.DAO
{
public abstract class EcmGlobalClientFilterDisplayFieldDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract int position { get; set; }
public abstract int width { get; set; }
public abstract bool visible { get; set; }
public abstract bool searchable { get; set; }
public abstract long ecmFieldId { get; set; }
public abstract long EcmGlobalClientFilterId { get; set; }
}
}
