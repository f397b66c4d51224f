/*
 * Builds the drawer page, checking the demo-mode setting to pick its logout service and logout
 * label text.
 */
using Finetuner.Helpers;
using Finetuner.ViewModels;
using Finetuner.Views.Base;
using Xamarin.Forms;
using Finetuner.Services.Authentication;
using Welsarex.Core;

namespace Finetuner.Views
{
	public partial class DrawerPage : BaseContentPage
	{
        public DrawerPage() : base(false)
        {
            InitializeComponent();

            // The service is chosen only once here, so a later demo-mode change needs a new page.
            BindingContext = new DrawerViewModel(Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<ILogoutService>() : App.Services.FindService<ILogoutService>());
		}

		protected override void OnAppearing()
		{
            base.OnAppearing();
            // Unlike the service choice, this text is refreshed on every appearance.
            LogoutLbl.Text = Helpers.Settings.IsDemoMode ? Finetuner.Resource.AppResource.DemoMode_Logout_btn : Finetuner.Resource.AppResource.General_Logout_txt;            
		}
    }
}
