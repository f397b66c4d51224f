/*
 * Shows one user's profile page and builds its UserViewModel from services found when the page is
 * constructed. In demo mode, user management and profile deletion come from the demo service
 * container. The page's appear and disappear events load and unload the view model, and any errors
 * are logged instead of thrown. The back button either pops this page or returns the main user to
 * the remote control screen.
 */
using System;
using System.Diagnostics;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.Country.ConverterService;
using Finetuner.Services.Localization;
using Finetuner.Services.MoreOptions;
using Finetuner.Services.Navigation;
using Finetuner.Services.UserService;
using Finetuner.Services.UserService.ChangeActiveProcessor;
using Finetuner.Services.UserService.DeleteProfile;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.User;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserPage : BaseContentPage
	{
        #region Fields
        /// <summary>
        /// Kept so the back button can compare this user's Id with the main user's Id.
        /// </summary>
        private readonly FinetunerUser user;
        private readonly UserViewModel viewModel;
        #endregion

        public UserPage(FinetunerUser user) : base(false)
        {
            InitializeComponent();

            this.user = user;
            NavigationPage.SetBackButtonTitle(this, string.Empty);
            
            // Both ternaries pick App.DemoServices when IsDemoMode is true, even though their
            // conditions are written in opposite order. All other services always come from
            // App.Services.
            this.viewModel = new UserViewModel(user,
                App.Services.FindService<ICommunicationInterfaceConfiguration>(),
                (Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>()),
                (!Helpers.Settings.IsDemoMode ? App.Services.FindService<IDeleteUserProfileService>() : App.DemoServices.FindService<IDeleteUserProfileService>()),
                App.Services.FindService<ICountryConverterService>(),
                App.Services.FindService<IAnalyticsService>(),
                new Navigation(),
                new ModalNavigation(),
                App.Services.FindService<IMoreOptionsService>(),
                App.Services.FindService<IChangeActiveProcessorService>(),
                DependencyService.Get<ILocalize>());

            // Set only after the view model is fully built, so the XAML bindings resolve against a
            // complete object.
            BindingContext = this.viewModel;
        }

        #region Life Cylce AppPage
        protected async override void OnAppearing()
        {
            try
            {                
                // Because the method is async void, an uncaught exception here would not reach any
                // caller, so it is logged instead. base.OnAppearing runs only after LoadAsync has
                // finished or failed.
                await this.viewModel.LoadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("UserPage", e.Message + ":" + e.StackTrace);
            }
            base.OnAppearing();
        }

        protected async override void OnDisappearing()
        {
            try
            {
                await this.viewModel.UnloadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("UserPage", e.Message + ":" + e.StackTrace);
            }
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // If MainUser is null, the resulting exception is caught and logged, and the
                // method still returns true.
                if (user.Id != Helpers.Settings.MainUser.Id)
                {
                    this.viewModel.PopView(new ViewTransitionArgs(false, true));
                    // Returning true stops Xamarin.Forms from also running its default back handling
                    // after PopView has been requested.
                    return true;
                }
                else
                {
                    // For the main user, the detail page switches to RemoteControlPage first, and
                    // then the navigation stack is popped back to its root.
                    this.viewModel.OpenDetailPage(typeof(RemoteControlPage));
                    this.viewModel.PopToRoot();
                }

            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("UserPage", e.Message + ":" + e.StackTrace);
            }
            // Every path returns true, so the default back handling never runs, even after an
            // exception.
            return true;
        }
        #endregion
    }
}
