/*
 * Code-behind for a reusable content view with compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.Resource;

namespace Finetuner.Views.Statistics.ExtractedViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProcessorEntry : ContentView
	{
		public ProcessorEntry()
		{
			// Builds the view's children from its XAML markup.
			InitializeComponent();
		}
	}
}
