/*
 * Shows a Xamarin.Forms page for deactivating goals. The constructor binds a
 * DeactivateGoalViewModel built from the injected services and stores the active goals. Appearing
 * loads those goals into the view model, and disappearing unloads it. Errors in either step are
 * logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using Finetuner.ViewModels;
using Finetuner.ViewModels.Adapters;
using Welsarex.Core.Diagnostics.Loggers;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.ViewModels.Statistics.DeactivateGoal;
using Finetuner.Models.Goal;

namespace Finetuner.Views.Statistics.DeactivateGoal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeactivateGoalPage : ContentPage
    {
        /// <summary>
        /// Kept until OnAppearing, because loading happens there and not in the constructor.
        /// </summary>
        private readonly IEnumerable<DataLoggingGoal> activeGoals;
        private readonly BaseViewModel viewModel;

        public DeactivateGoalPage(
            IModalNavigation modalNavigation,
            IDialog dialog,
            IGoalManagementService goalManagementService,
            IAnalyticsService analyticsService,
            IEnumerable<DataLoggingGoal> activeGoals)
        {
            InitializeComponent();
            // An empty title hides the back-button text on pages pushed on top of this one.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            viewModel = new DeactivateGoalViewModel(
                modalNavigation, dialog, goalManagementService, analyticsService);
            BindingContext = viewModel;
            this.activeGoals = activeGoals;
        }

        /// <summary>
        /// Under async void no caller can await this or see its exceptions, so the catch below logs
        /// them.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                await viewModel.LoadAsync(activeGoals);
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(nameof(DeactivateGoalPage), $"{e.Message}:{e.StackTrace}");
            }

            // Runs after the load ends, whether it succeeded or failed.
            base.OnAppearing();
        }

        protected override async void OnDisappearing()
        {
            try
            {
                await viewModel.UnloadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(nameof(DeactivateGoalPage), $"{e.Message}:{e.StackTrace}");
            }

            base.OnDisappearing();
        }
    }
}
