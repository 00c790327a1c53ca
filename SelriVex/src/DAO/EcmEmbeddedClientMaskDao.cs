/*
 * Declares an embedded mask placed on a client mask, with its type, position, a whereClause
 * string, an iframeUrl and icon styling. mainMaskId and EcmClientMaskId are separate ids.
 */
namespace SelriVex.DAO
{
public abstract class EcmEmbeddedClientMaskDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract string name { get; set; }
public abstract string type { get; set; }
public abstract long mainMaskId { get; set; }
public abstract int position { get; set; }
public abstract string whereClause { get; set; }
public abstract string iframeUrl { get; set; }
public abstract string iconCss { get; set; }
public abstract string iconColor { get; set; }
public abstract long EcmClientMaskId { get; set; }
}
}
