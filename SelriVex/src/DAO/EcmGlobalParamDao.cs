/*
 * Declares a string key and value pair with no remote id.
 */
namespace SelriVex.DAO
{
public abstract class EcmGlobalParamDao : EcmDao
{
public abstract string key { get; set; }
public abstract string value { get; set; }
}
}
