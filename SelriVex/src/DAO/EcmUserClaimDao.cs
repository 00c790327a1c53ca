/*
 * Unlike the other DAOs, remoteId here is a string, and group is a flag.
 */
namespace SelriVex.DAO
{
public abstract class EcmUserClaimDao : EcmDao
{
public abstract string remoteId { get; set; }
public abstract bool group { get; set; }
public abstract string name { get; set; }
}
}
