#pragma warning disable 1591

namespace Elnevik.Droid {
    public partial class Resource {
        
        public partial class Style {
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public class Xml {
            
            // aapt resource value: 0x7f090000
            public const int fileprovider_paths = 2131296256;
            
            // aapt resource value: 0x7f090001
            public const int image_share_filepaths = 2131296257;
            
            // aapt resource value: 0x7f090002
            public const int xamarin_essentials_fileprovider_file_paths = 2131296258;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
