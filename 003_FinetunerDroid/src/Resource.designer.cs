#pragma warning disable 1591

namespace Finetuner.Droid {
	
	
	/// <summary>Auto-generated class containing references to Android resources.</summary>
	public partial class Resource {
		
		public partial class Styleable {
			
			static Styleable() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
		
		public class Xml {
			
			// aapt resource value: 0x7f100000
			public const int file_paths = 2131755008;
			
			static Xml() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
