/*
 * Code-behind for a data template whose content is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control.MedicalDevicesDetail.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Button3DataTemplate : DataTemplate
	{
		public Button3DataTemplate()
		{
			// Loads the XAML-defined content; without this call the template produces nothing.
			InitializeComponent();
		}
	}
}
