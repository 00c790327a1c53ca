/*
 * Declares a local entry's element id and index definition remote id, the same pair for its
 * parent, and local and parent autoincrement values.
 */
namespace SelriVex.DAO
{
public abstract class EcmLocalEntryDao : EcmDao
{
public abstract string elementId { get; set; }
public abstract long ecmIndexDefinitionRemoteId { get; set; }
public abstract string parentElementId { get; set; }
public abstract long parentIndexDefinitionRemoteId { get; set; }
public abstract long localAutoIncrement { get; set; }
public abstract long parentAutoIncrement { get; set; }
}
}
