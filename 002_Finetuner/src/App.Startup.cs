/*
 * Starts App Center analytics and crash reporting when the app starts, turns off the analytics
 * service, then picks the demo or regular login and token services depending on
 * Settings.IsDemoMode. A logged-in user with a valid backend token has the app-opened counter
 * increased and is routed on by the top modal page's view model. Otherwise local storage is
 * emptied and the top modal is replaced with a welcome page. Location permissions are requested
 * last on both paths.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.Views;
using Finetuner.Helpers;
using Finetuner.Services.Authentication;
using Finetuner.Services.Feedback.FeedbackCounter;
using Finetuner.Services.Authentication.TokenManagement;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Finetuner.Services.LocationPermissions;
using Finetuner.ViewModels;
using Finetuner.Views.Base;

namespace Finetuner
{
    public partial class App : Application
    {
        #region methods

        protected override void OnStart()
        {
            base.OnStart();
            Initialize();
        }

        /// <summary>
        /// Being async void, this returns to OnStart at the first incomplete await, and only the
        /// App Center start is guarded by a try/catch.
        /// </summary>
        private async void Initialize()
        {
            try
            {
                // A failed App Center start is swallowed so the rest of startup still runs.
                AppCenter.Start("ios=YOUR_IOS_APP_SECRET;android=YOUR_ANDROID_APP_SECRET;",
                                  typeof(Analytics),
                                  typeof(Crashes));
            }
            catch (Exception ex)
            {
                // ignored
            }

            // Disable analytic service
            var analyticsService = Services.FindService<IAnalyticsService>();
            await analyticsService.SetEnabledAsync(false);

            var loginService = Settings.IsDemoMode ? DemoServices.FindService<ILoginService>() : Services.FindService<ILoginService>();
            var tokenService = Settings.IsDemoMode
                ? DemoServices.FindService<ITokenManagementService>()
                : Services.FindService<ITokenManagementService>();
            if (loginService.IsUserLoggedIn() && tokenService.IsBackendTokenValid())
            {
                Services.FindService<IFeedbackCounterService>().IncreaseAppOpenedCounter();
                // Routing happens only when the last modal is a BaseNavigationPage whose current
                // page is bound to a BaseViewModel.
                var currentPage = (MainPage.Navigation.ModalStack.LastOrDefault() as BaseNavigationPage)
                  ?.CurrentPage;
                var vm = currentPage?.BindingContext as BaseViewModel;
                if (vm != null)
                {
                    await vm.TransitionToPageDependingOfUserStatus();
                }
            }
            else
            {
                Settings.EmptyLocalStorage(true);
                // Popping first makes the welcome page replace the top modal instead of stacking
                // on it.
                await MainPage.Navigation.PopModalAsync();
                await MainPage.Navigation.PushModalAsync(new BaseNavigationPage(new WelcomePage()));
            }

            // Request location permissions
            var locationPermissionsService = Services.FindService<ILocationPermissionsService>();
            await locationPermissionsService.RequestLocationPermissions();
        }
        #endregion
    }
}
