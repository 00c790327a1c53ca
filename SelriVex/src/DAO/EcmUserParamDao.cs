/*
 * Declares a string key and value pair, the same shape as EcmGlobalParamDao.
 */
namespace SelriVex.DAO
{
public abstract class EcmUserParamDao : EcmDao
{
public abstract string key { get; set; }
public abstract string value { get; set; }
}
}
