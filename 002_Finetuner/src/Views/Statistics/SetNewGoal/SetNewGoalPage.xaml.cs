/*
 * Builds a goal-setting screen whose view model receives goal, user and analytics services from
 * either the demo or the live service container, chosen by the demo-mode setting, plus the
 * caller's dialog, navigation, usage data, logging helper and owner id. The view model becomes the
 * binding context. Each time the page appears it is loaded, and each time it disappears it is
 * unloaded.
 */
using System;

using Finetuner.Resource;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Statistics.Helpers.Contracts;
using Finetuner.Helpers;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;
using Xamarin.Forms;
using Finetuner.ViewModels.Statistics.SetNewGoal;
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.Services.UserService;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using System.Collections.Generic;
using Finetuner.Models;

namespace Finetuner.Views.Statistics.SetNewGoal
{
    using Settings = Finetuner.Helpers.Settings;
    public partial class SetNewGoalPage
    {
        /// <summary>
        /// Created once in the constructor and shared by both lifecycle handlers.
        /// </summary>
        private readonly SetNewGoalViewModel viewModel;

        public SetNewGoalPage(IDialog dialog, 
                              IModalNavigation modalNavigation, 
                              IEnumerable<ProcessorUsageData> availableUsageData, 
                              IDataLoggingHelper dataLoggingHelper,
                              long ownerId) : base(false)
        {
			InitializeComponent();
            // Clears the text of the back button that leads back to this page.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            // The same flag picks the container for all three services, so demo and live services
            // are not mixed.
            this.viewModel = new SetNewGoalViewModel(Settings.IsDemoMode ? App.DemoServices.FindService<IGoalManagementService>() : App.Services.FindService<IGoalManagementService>(),
                                                     Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>(),
                                                     Settings.IsDemoMode ? App.DemoServices.FindService<IAnalyticsService>() : App.Services.FindService<IAnalyticsService>(),
                                                     dataLoggingHelper,
                                                     modalNavigation,  
                                                     dialog, 
                                                     availableUsageData,
                                                     ownerId);

            this.BindingContext = viewModel;
        }

        /// <summary>
        /// Being async void, this method catches and logs load failures so they do not escape it;
        /// the base call runs only after the load finishes or fails.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                await this.viewModel.LoadAsync();
            }
            catch (Exception e)
            {
                // Logs the message and stack trace joined by a colon.
                PortableLogger.Instance.Error(nameof(SetNewGoalPage), e.Message + ":" + e.StackTrace);
            }

            base.OnAppearing();
        }

        /// <summary>
        /// Same pattern as OnAppearing, with unloading in place of loading.
        /// </summary>
        protected async override void OnDisappearing()
        {
            try
            {
                await this.viewModel.UnloadAsync();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(nameof(SetNewGoalPage), e.Message + ":" + e.StackTrace);
            }

            base.OnDisappearing();
        }
    }
}
