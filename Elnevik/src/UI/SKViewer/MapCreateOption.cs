/*
 * Describes one option a user can choose on a map, with an icon, a colour and a name, and reports
 * the chosen map position to subscribers. Defaults are a pin icon, red and an empty name.
 */
using System;
using Elnevik.Tools;
using SelriVex.Control;
using SkiaSharp;

namespace Elnevik.UI.SKViewer
{
    public class MapCreateOption
    {

        /// <summary>
        /// Loaded once and shared by every option that has no icon of its own.
        /// </summary>
        private static readonly SKPath defaultIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-map-pin"));

        private SKPath icon;
        private SKColor color = SKColors.Red;
        private string name;

        public SKPath Icon
        {
            get
            {
                return icon ?? defaultIcon; 
            }
            set
            {
                icon = value;
            }
        }
        public SKColor Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public string Name
        {
            get
            {
                return name ?? "";
            }
            set
            {
                name = value;
            }
        }

        public EcmEmbeddedClientMask EmbMask { get; set; }


        public delegate void OnChooseOptionEvent(MapCreateOption sender, SKPointI skpoint);

        public event OnChooseOptionEvent OnOptionChosen;


        public void OnChoose(float xPos, float yPos) {
            // Rounds with the .NET default midpoint-to-even rule, so 2.5 becomes 2 and 3.5 becomes
            // 4; nothing happens without subscribers.
            OnOptionChosen?.Invoke(this, new SKPointI((int)Math.Round(xPos), (int)Math.Round(yPos)));
        }

    }
}
