/*
 * Declares a plain name and value pair with no remote id or owner link.
 */
namespace SelriVex.DAO
{
public abstract class EcmClientMetaDao : EcmDao
{
public abstract string name { get; set; }
public abstract string value { get; set; }
}
}
