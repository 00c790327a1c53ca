/*
 * Map pin that also carries a mask id and element id.
 */
namespace Elnevik.UI.SKViewer
{
    public class WorldMapPin : Xamarin.Forms.Maps.Pin
    {
        public long MaskId;
        public string ElementId;

        public WorldMapPin()
        {
        }
    }
}
