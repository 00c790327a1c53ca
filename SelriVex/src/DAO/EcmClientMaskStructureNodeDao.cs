/*
 * Declares one node of a mask structure. parentId holds another id, EcmClientMaskStructureId holds
 * the owning structure's id, and each node stores its own sort field and direction.
 */
namespace SelriVex.DAO
{
public abstract class EcmClientMaskStructureNodeDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract long parentId { get; set; }
public abstract string displaySource { get; set; }
public abstract string value { get; set; }
public abstract long keyFieldId { get; set; }
public abstract string icon { get; set; }
public abstract string iconColor { get; set; }
public abstract int position { get; set; }
public abstract long sortFieldId { get; set; }
public abstract string sortDirection { get; set; }
public abstract long EcmClientMaskStructureId { get; set; }
}
}
