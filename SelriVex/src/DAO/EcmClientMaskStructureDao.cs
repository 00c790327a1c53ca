/*
 * Declares a structure on a client mask with display flags, an icon and a position. showCounts is
 * stored as an int, unlike the bool flags beside it.
 */
namespace SelriVex.DAO
{
public abstract class EcmClientMaskStructureDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract int showCounts { get; set; }
public abstract int position { get; set; }
public abstract string name { get; set; }
public abstract string label { get; set; }
public abstract bool showIncomplete { get; set; }
public abstract bool hideSelectedCols { get; set; }
public abstract string icon { get; set; }
public abstract string iconColor { get; set; }
public abstract long EcmClientMaskId { get; set; }
}
}
