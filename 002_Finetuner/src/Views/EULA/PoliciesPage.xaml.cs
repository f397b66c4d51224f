/*
 * Displays a user's policies by building a PoliciesViewModel and binding the page to it. Each
 * service comes from the demo or live container according to Settings.IsDemoMode. Loading begins
 * each time the page appears, and the device back button is blocked.
 */
using System;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.Helpers;
using Finetuner.ViewModels.EULA;
using Finetuner.Views.Base;
using Finetuner.Services.Authentication;
using Finetuner.Services.BackendResources;
using Finetuner.Services.Policies;
using Finetuner.Services.UserService;


namespace Finetuner.Views.EULA
{
    using Settings = Finetuner.Helpers.Settings;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PoliciesPage : BaseContentPage
    {
        private readonly PoliciesViewModel viewModel;

        public PoliciesPage(long userId, bool showOnlyNotHandledPolicies = true) : base(false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            // The navigation-bar back button appears only when all policies are shown, not just
            // the unhandled ones.
            NavigationPage.SetHasBackButton(this, !showOnlyNotHandledPolicies);
            
            viewModel = new PoliciesViewModel(
                Settings.IsDemoMode
                    ? App.DemoServices.FindService<IUserManagementService>()
                    : App.Services.FindService<IUserManagementService>(),
                Settings.IsDemoMode
                    ? App.DemoServices.FindService<IPolicyManagementService>()
                    : App.Services.FindService<IPolicyManagementService>(),
                App.Services.FindService<IBackendResourcesService>(),
                Settings.IsDemoMode
                    ? App.DemoServices.FindService<ILogoutService>()
                    : App.Services.FindService<ILogoutService>(),
                userId,
                showOnlyNotHandledPolicies);
            
            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // OnAppearing is async void, so nothing awaits it; a load failure must be caught here,
            // and it is only logged.
            try
            {
                await viewModel.LoadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("PoliciesPage", e.Message + ":" + e.StackTrace);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the device back press, whatever showOnlyNotHandledPolicies
            // is.
            return true;
        }
    }
}
