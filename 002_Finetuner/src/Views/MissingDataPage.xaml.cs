/*
 * Builds a page whose view model gets user-management, logout, country and country-converter
 * services, and binds the page to that view model. The view model is loaded when the page appears
 * and unloaded when it disappears, and failures are logged rather than thrown. Back navigation is
 * blocked on both the navigation bar and the hardware button.
 */
using Finetuner.Helpers;
using Finetuner.ViewModels.User;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;
using System;
using Finetuner.Services.UserService;
using Finetuner.Services.Authentication;
using Finetuner.Services.Country.ConverterService;
using Finetuner.Services.Country;
using Xamarin.Forms;

namespace Finetuner.Views
{
    /// <summary>
    ///     MissingDataPage for signup process
    /// </summary>
    public partial class MissingDataPage
    {
        private readonly MissingDataViewModel viewModel;

        /// <summary>
        ///     Constructor for MissingDataPage
        /// </summary>
        /// <param name="title"></param>
        public MissingDataPage(string title) : base(false)
        {
            InitializeComponent();

            // Hides the navigation-bar back button; with OnBackButtonPressed this leaves no back
            // route off the page.
            NavigationPage.SetHasBackButton(this, false);

            // Demo mode is read once here: the user and logout services come from the demo
            // container when it is set, while the country services always come from App.Services.
            viewModel = new MissingDataViewModel(
                (Helpers.Settings.IsDemoMode ? App.DemoServices : App.Services).FindService<IUserManagementService>(),
                (Helpers.Settings.IsDemoMode ? App.DemoServices : App.Services).FindService<ILogoutService>(),
                App.Services.FindService<ICountryService>(),
                App.Services.FindService<ICountryConverterService>());

            BindingContext = viewModel;
        }

        /// <summary>
        ///     Action for OnAppearing
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // An async void override has no caller to observe exceptions, so failures are
                // caught and logged here.
                await viewModel.LoadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(nameof(MissingDataPage), e.Message + ":" + e.StackTrace);
            }

            // Runs after the load attempt finishes, whether it succeeded or failed.
            base.OnAppearing();
        }

        /// <summary>
        ///     Action for OnDisappearing
        /// </summary>
        protected override async void OnDisappearing()
        {
            try
            {
                await viewModel.UnloadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(nameof(MissingDataPage), e.Message + ":" + e.StackTrace);
            }

            base.OnDisappearing();
        }
        /// <summary>
        /// Disables the hardware back button
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the page is not popped.
            return true;
        }
    }
}
