/*
 * Page for editing a user's policy state, bound to an EditPolicyViewModel built from the user and
 * policy state ids. Services come from the demo or live registry according to Settings.IsDemoMode,
 * data loads whenever the page appears, and back navigation is blocked in both the navigation bar
 * and the hardware button.
 */
using System;
using Finetuner.Controls;
using Finetuner.Helpers;
using Finetuner.ViewModels.EULA;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.EULA {
    using Settings = Finetuner.Helpers.Settings;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPolicyPage : BaseContentPage {
        readonly EditPolicyViewModel viewModel;
        public EditPolicyPage(long userId, long policyStateId) : base(false) {
            InitializeComponent();

            NavigationPage.SetHasBackButton(this, false);

            // Policy management and logout follow demo mode; backend resources always come from
            // the live registry.
            viewModel = new EditPolicyViewModel(userId, policyStateId, Settings.IsDemoMode ? App.DemoServices.FindService<Finetuner.Services.Policies.IPolicyManagementService>() : App.Services.FindService<Finetuner.Services.Policies.IPolicyManagementService>(), App.Services.FindService<Finetuner.Services.BackendResources.IBackendResourcesService>(), Settings.IsDemoMode ? App.DemoServices.FindService<Finetuner.Services.Authentication.ILogoutService>() : App.Services.FindService<Finetuner.Services.Authentication.ILogoutService>());
            BindingContext = viewModel;
        }

        protected override async void OnAppearing() {
            base.OnAppearing();
            try {
                // Runs on every appearance, so returning to the page reloads it; a failure is only
                // logged and the page stays open.
                await viewModel.LoadAsync();
            } catch (Exception e) {
                PortableLogger.Instance.Error(nameof(EditPolicyPage), e.Message + ":" + e.StackTrace);
            }
        }

        protected override bool OnBackButtonPressed() {
            // Returning true consumes the hardware back press, so it does not pop this page.
            return true;
        }
    }
}
