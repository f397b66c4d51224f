/*
 * Code-behind for a compiled-XAML data template; construction loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control.MedicalDevicesDetail.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Opus4DataTemplate : DataTemplate
	{
		public Opus4DataTemplate()
		{
			// Builds the template content from the XAML markup.
			InitializeComponent();
		}
	}
}
