/*
 * Declares a labelled flag with a background colour, tied to a schedule view through
 * EcmClientMaskScheduleViewId.
 */
namespace SelriVex.DAO
{
public abstract class EcmClientMaskScheduleViewGroupFlagDao : EcmDao
{
public abstract long remoteId { get; set; }
public abstract string label { get; set; }
public abstract string backgroundColor { get; set; }
public abstract long EcmClientMaskScheduleViewId { get; set; }
}
}
