/*
 * Sets up the welcome screen: builds the view from XAML, gets four services from the app's service
 * registry, and binds the page to a WelcomeViewModel built from them. It also hides the navigation
 * bar and ignores the hardware back button.
 */
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Services.Authentication;
using Finetuner.Services.UserManual;
using Finetuner.ViewModels;
using Welsarex.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage
    {
        #region [Construction]

        public WelcomePage()
            : base(false)
        {
            InitializeComponent();

            var userManualService = App.Services.FindService<IUserManualManagementService>();
            var loginService = App.Services.FindService<ILoginService>();
            var remoteControlWidgetOrderConfiguration = App.Services
                .FindService<IRemoteControlWidgetOrderConfiguration>();
            var remoteControlWidgetBackendOrderConfiguration = App.Services
                .FindService<IRemoteControlWidgetOrderBackendConfiguration>();
            BindingContext = new WelcomeViewModel(userManualService, loginService, remoteControlWidgetOrderConfiguration,
                remoteControlWidgetBackendOrderConfiguration);

            // An empty back-button title means a page pushed on top of this one shows no text next
            // to its back arrow.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            NavigationPage.SetHasNavigationBar(this, false);
        }

        #endregion

        /// <summary>
        /// Returning true marks the back press as handled, so the platform does not pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
