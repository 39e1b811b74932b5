#pragma warning disable 1591

namespace SELLEREL.Droid {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource {
        public partial class Style {
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        public partial class Xml {
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
            // aapt resource value: 0x7f070000
            public const int xamarin_essentials_fileprovider_file_paths = 2131165184;
        }
    }
}
#pragma warning restore 1591
