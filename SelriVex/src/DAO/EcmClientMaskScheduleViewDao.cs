/*
 * Declares the stored columns of a client mask's schedule view as abstract properties, which a
 * concrete DAO implementation must supply. The many *FieldId members hold numeric ids.
 * sortDirection, highlightPosition and destinationMaskType are plain strings with no format
 * enforced here.
 */
namespace SelriVex.DAO
{
public abstract class EcmClientMaskScheduleViewDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract string name { get; set; }
public abstract string type { get; set; }
public abstract int position { get; set; }
public abstract int width { get; set; }
public abstract string icon { get; set; }
public abstract string iconColor { get; set; }
public abstract string caption { get; set; }
public abstract long ecmIndexId { get; set; }
public abstract long keyFieldId { get; set; }
public abstract long targetFieldId { get; set; }
public abstract long displayFieldId { get; set; }
public abstract long groupFieldId { get; set; }
public abstract long detailFieldId { get; set; }
public abstract long colorFieldId { get; set; }
public abstract long sortFieldId { get; set; }
public abstract string sortDirection { get; set; }
public abstract string highlightPosition { get; set; }
public abstract string destinationMaskType { get; set; }
public abstract long destinationMaskId { get; set; }
public abstract long destinationMaskIndexFieldId { get; set; }
public abstract long destinationMaskMaskFieldId { get; set; }
public abstract long destinationMaskIdFieldId { get; set; }
public abstract long destinationLinkFieldId { get; set; }
public abstract string hoverText { get; set; }
public abstract long scheduleDisplayFieldId { get; set; }
public abstract bool filterByView { get; set; }
public abstract long displayIconFieldId { get; set; }
public abstract long displayIconColorFieldId { get; set; }
public abstract bool allowCreate { get; set; }
public abstract long createMaskId { get; set; }
/// <summary>
/// Named after the owning type, in the same shape as EcmClientDataValueDao.EcmClientDataElementId,
/// which the control layer marks as the parent link.
/// </summary>
public abstract long EcmClientMaskId { get; set; }
}
}
