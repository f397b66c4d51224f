/*
 * Loads this page's XAML at runtime, then copies each named element from the loaded tree into the
 * page's fields so the rest of the page can reach them.
 */
namespace Finetuner.Views
{
	using Finetuner.Controls;
	using Finetuner.Views.Base;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	
	public partial class RemoteControlPage : BaseContentPage
	{
		
		private void __InitComponentRuntime() {
			// This must run before the lookups below, because FindByName searches the names
			// registered by the loaded XAML and finds nothing earlier.
			Extensions.LoadFromXaml(this, typeof(RemoteControlPage));
			// Each string must match an x:Name in the XAML exactly; an unmatched name leaves its
			// field null.
			RemoteControlPageReference = this.FindByName<BaseContentPage>("RemoteControlPageReference");
			extendedScrollview = this.FindByName<ExtendedScrollview>("extendedScrollview");
			RemoteControlContent = this.FindByName<StackLayout>("RemoteControlContent");
			remoteControlHolder = this.FindByName<StackLayout>("remoteControlHolder");
			volumeCard = this.FindByName<CollapsableCard>("volumeCard");
			sensitvityCard = this.FindByName<CollapsableCard>("sensitvityCard");
			resetToDefaultsCard = this.FindByName<CollapsableCard>("resetToDefaultsCard");
			inputSelectionCard = this.FindByName<CollapsableCard>("inputSelectionCard");
			programCard = this.FindByName<CollapsableCard>("programCard");
			micMonitorCard = this.FindByName<CollapsableCard>("micMonitorCard");
			streamingCard = this.FindByName<CollapsableCard>("streamingCard");
		}
	}
}
