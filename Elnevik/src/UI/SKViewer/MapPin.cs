/*
 * Holds one pin's look, position, text and identifiers for a map view, and tracks selection with
 * timestamps. The first tap selects the pin and raises OnPinSelected as a soft select. A tap on an
 * already selected pin raises it again as a hard select.
 */
using SkiaSharp;
using Elnevik.Tools;
using System;

namespace Elnevik.UI.SKViewer
{
    public class MapPin
    {
        /// <summary>
        /// Loaded once and shared by every pin without its own icon.
        /// </summary>
        private static readonly SKPath defaultIcon = SvgUtils.LoadSvg(FontAwesomeUtils.Current.ToSvgFileName("fa-map-pin"));

        private SKPath icon;
        private bool selected = false;

        public SKColor Color { get; set; } = SKColors.Red;

        public string Label { get; set; }
        public string Content { get; set; }

        public delegate void OnPinSelectedEvent(bool hardSelect, MapPin pin);

        public event OnPinSelectedEvent OnPinSelected;

        public SKPoint Speed { get; set; }

        public long EntryPosition { get; set; }
        public string ElementId { get; set; }

        public long MaskId { get; set; }

        public SKPath Icon
        {
            get
            { 
                return (icon ?? defaultIcon);
            }
            set
            {
                icon = value;
            }
        }
        public SKPoint Position { get; set; }
        public SKPoint PinOffset { get; set; }

        public long SelectedSince { get; private set; } = 0;
        public long UnselectedSince { get; private set; } = 0;

        internal bool Selected {
            get { 
                return selected;

            }
            set {
                // Setting the current value again does nothing unless that value is true, which
                // re-raises the event with hardSelect true.
                if (selected == value)
                {
                    if (selected)
                    {
                        OnPinSelected?.Invoke(true, this);
                    }
                } else
                {
                    if (value)
                    {
                        // Raised before the state changes, so handlers still read Selected as
                        // false.
                        OnPinSelected?.Invoke(false, this);
                    }
                    selected = value;
                    if(selected)
                    {
                        // Times are Unix milliseconds in UTC; deselecting raises no event.
                        SelectedSince = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    } else
                    {
                        UnselectedSince = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                    }
                }
            }
        }


        
        public void OnTap() {
            Selected = true;
        }
        


        public MapPin Copy() {
            // Copies only colour, content, icon and placement. Label, Speed, identifiers,
            // selection state and handlers start fresh, and a default icon becomes an explicit
            // one.
            return new MapPin {
                Color = Color,
                Content = Content,
                Icon = Icon,
                Position = Position,
                PinOffset = PinOffset
            };
        }


    }
}
