/*
 * Declares file content held as a string in data, with an md5sum string and an int partsLeft
 * count.
 */
namespace SelriVex.DAO
{
public abstract class EcmFileDataDao : EcmDao
{
public abstract string fileId { get; set; }
public abstract string name { get; set; }
public abstract string data { get; set; }
public abstract string md5sum { get; set; }
public abstract int partsLeft { get; set; }
}
}
