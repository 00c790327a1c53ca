/*
 * Holds one navigation menu entry: its title, its icon and the page type it opens.
 */
using System;
using Elnevik.Tools;

namespace Elnevik.Navigation.DebugPages
{
    public class MasterPageItem
    {
        public string Title { get; set; }
        private string iconSource;
        public string IconSource 
        { 
            get { return iconSource; } 
            // Stores what Platforms.Asset returns for the value, so the getter gives back that
            // result, not the assigned text.
            set { iconSource = Platforms.Asset(value); } 
        }
        public Type TargetType { get; set; }
    }
}
