/*
 * Declares a pair of source and target field ids attached to a schedule view through
 * EcmClientMaskScheduleViewId.
 */
namespace SelriVex.DAO
{
public abstract class EcmClientMaskScheduleViewMappingDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract long sourceFieldId { get; set; }
public abstract long targetFieldId { get; set; }
public abstract long EcmClientMaskScheduleViewId { get; set; }
}
}
