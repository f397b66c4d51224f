/*
 * Shows a user's goal history: the constructor builds a view model from navigation, dialog,
 * goal-management and analytics services, taken from the demo or live registry by the demo-mode
 * setting, and binds it to the page; every time the page appears it asks that view model to load.
 */
using Welsarex.Core;
using System;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Statistics.History;
using Finetuner.Views.Statistics.ExtractedViews.Goal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Statistics.History
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class GoalHistoryPage
    {
        private readonly GoalHistoryViewModel viewModel;

        public GoalHistoryPage (long userId) : base (false)
        {
            this.InitializeComponent ();

            // An empty title means pages pushed from here show no text beside their back arrow.
            NavigationPage.SetBackButtonTitle (this, string.Empty);
            // The demo-mode check runs only here, so toggling the setting later leaves this page's
            // services unchanged.
            this.viewModel = new GoalHistoryViewModel (new Navigation (),
                                                       new Dialog (),
                                                       Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<Services.Statistics.GoalManagement.IGoalManagementService> () : App.Services.FindService<Services.Statistics.GoalManagement.IGoalManagementService> (),
                                                       Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService> () : App.Services.FindService<Welsarex.Priririo.Finetuner.Core.Analytics.IAnalyticsService> (),
                                                        userId);
            this.BindingContext = this.viewModel;
        }

        /// <summary>
        /// Runs on each appearance, including returning from a pushed page; load failures are
        /// swallowed because an exception escaping this async void handler would be unobserved and
        /// could crash the app.
        /// </summary>
        protected override async void OnAppearing ()
        {
            try
            {
                await this.viewModel.LoadAsync(null);
            }
            catch (Exception)
            {
            }
        }
    }
}
