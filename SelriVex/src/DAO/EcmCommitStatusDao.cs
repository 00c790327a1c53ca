/*
 * Declares the stored outcome of a commit for an element and revision: a success flag, a path and
 * an openPath flag.
 */
namespace SelriVex.DAO
{
public abstract class EcmCommitStatusDao : EcmDao
{
public abstract string elementId { get; set; }
public abstract string revisionId { get; set; }
public abstract bool success { get; set; }
public abstract string path { get; set; }
public abstract bool openPath { get; set; }
}
}
