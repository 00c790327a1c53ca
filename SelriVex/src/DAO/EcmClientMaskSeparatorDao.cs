/*
 * Declares a separator on a client mask with its label, row, visibility and minimize flags, text
 * alignment and three separate colour strings, and EcmClientMaskId names the owning mask record.
 */
namespace SelriVex.DAO
{
public abstract class EcmClientMaskSeparatorDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract string label { get; set; }
public abstract int maskRow { get; set; }
public abstract bool showLabel { get; set; }
public abstract bool allowMinimize { get; set; }
public abstract bool startMinimized { get; set; }
public abstract string textAlign { get; set; }
public abstract bool hidden { get; set; }
public abstract string color { get; set; }
public abstract string cellColor { get; set; }
public abstract string separatorColor { get; set; }
public abstract long EcmClientMaskId { get; set; }
}
}
