/*
 * Builds a page for editing a medical device by loading its XAML and binding it to an edit view
 * model that gets the device and an analytics service.
 */
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Hardware
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditHardwarePage : BaseContentPage
	{
		/// <summary>
		/// Initializes a new instance of the EditHardwarePage class.
		/// </summary>
		public EditHardwarePage (MedicalDevice device) : base(false)
		{
			// Creates the controls declared in the XAML, whose bindings read from the view model
			// set next.
			InitializeComponent ();

			// The analytics service is looked up from App.Services once, when the page is built.
			BindingContext = new ViewModels.Hardware.EditHardwareViewModel(App.Services.FindService<IAnalyticsService>(), device);
		}
	}
}
