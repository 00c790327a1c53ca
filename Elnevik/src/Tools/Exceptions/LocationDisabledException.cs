/*
 * Exception type that adds only an empty parameterless constructor to its DaguException base.
 */
namespace Elnevik.Tools.Exceptions
{
    public class LocationDisabledException : SelriVex.Tools.DaguException
    {
        public LocationDisabledException()
        { }
    }
}
