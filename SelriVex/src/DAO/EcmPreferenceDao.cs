/*
 * The only DAO shown that is marked NoCache, and it holds a string key and value.
 */
namespace SelriVex.DAO
{
[ElneLin.MemoryDatabase.NoCache]
public abstract class EcmPreferenceDao : EcmDao
{
public abstract string key { get; set; }
public abstract string value { get; set; }
}
}
