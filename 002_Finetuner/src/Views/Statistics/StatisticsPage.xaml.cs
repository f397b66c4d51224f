/*
 * Code-behind for the statistics screen. The constructor builds one StatisticsViewModel from
 * services taken from either the demo or the live container, chosen by Settings.IsDemoMode, and
 * sets it as the page's BindingContext. Appearing and disappearing drive the view model's
 * LoadAsync and UnloadAsync. The hardware back button is routed through the view model's
 * navigation instead of the default pop. Each lifecycle handler logs exceptions rather than
 * letting them escape.
 */
using System;
using Finetuner.Helpers;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Services.Hardware.Logging;
using Finetuner.Services.MoreOptions;
using Finetuner.Services.PlatformInfo;
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.Services.UserService;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Dialogs.AchievementDialog.Services;
using Finetuner.ViewModels.Statistics;
using Finetuner.Models;
using Xamarin.Forms;
using Welsarex.Core;
using Welsarex.Core.Diagnostics.Loggers;
using Finetuner.Views.Base;
using Finetuner.Configuration.CommunicationInterface;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.ViewModels.Statistics.Helpers.Contracts;

namespace Finetuner.Views.Statistics
{
    using Settings = Finetuner.Helpers.Settings;
    public partial class StatisticsPage : BaseContentPage
    {
        /// <summary>
        /// Created once in the constructor and reused for every appear and disappear cycle of this
        /// page instance.
        /// </summary>
        readonly StatisticsViewModel viewModel;

        public StatisticsPage() : base(false)
        {
            InitializeComponent();
            SetItemTemplates();
            // An empty title here affects the back button shown on pages pushed on top of this
            // one, not this page's own bar.
            NavigationPage.SetBackButtonTitle(this, string.Empty);
			// Every service but IDataLoggingHelper switches between App.DemoServices and
			// App.Services. IDataLoggingHelper always comes from App.Services. The final flag is
			// true in demo mode or once the "Audio Processor Usage Data" policy has been accepted.
			viewModel = new StatisticsViewModel(Settings.IsDemoMode ? App.DemoServices.FindService<IProcessorLoggingService>() : App.Services.FindService<IProcessorLoggingService>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IBluetoothAvailabilityService>() : App.Services.FindService<IBluetoothAvailabilityService>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<ICommunicationInterfaceResolver>() : App.Services.FindService<ICommunicationInterfaceResolver>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IMoreOptionsService>() : App.Services.FindService<IMoreOptionsService>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IUserPermissionsService>() : App.Services.FindService<IUserPermissionsService>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IGoalManagementService>() : App.Services.FindService<IGoalManagementService>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IAchievementDialogService>() : App.Services.FindService<IAchievementDialogService>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IAnalyticsService>() : App.Services.FindService<IAnalyticsService>(),
                Settings.IsDemoMode ? App.DemoServices.FindService<IGoalsHelper>() : App.Services.FindService<IGoalsHelper>(),
                App.Services.FindService<IDataLoggingHelper>(),
                DependencyService.Resolve<IPlatformInfo>(),
                new Navigation(),
                new ModalNavigation(),
                new Dialog(),
                Settings.IsDemoMode || SettingsHelper.IsPolicyAccepted("Audio Processor Usage Data"));
            // Assigned only after the view model is fully constructed, so XAML bindings resolve
            // against a complete object.
            BindingContext = viewModel;
        }

        /// <summary>
        /// Because this is async void, Xamarin.Forms does not wait for it. base.OnAppearing runs
        /// only after LoadAsync completes or fails. The catch keeps exceptions from propagating out
        /// of the void method.
        /// </summary>
        async protected override void OnAppearing()
		{
            try
            {
				await viewModel.LoadAsync();
			}
            catch (Exception e)
            {
				PortableLogger.Instance.Error("StatisticsPage", e.Message+":"+e.StackTrace);
            }
			base.OnAppearing();
		}

        /// <summary>
        /// Mirrors OnAppearing: base.OnDisappearing runs after UnloadAsync finishes or its
        /// exception is logged.
        /// </summary>
        async protected override void OnDisappearing()
		{
            try
            {
				await viewModel.UnloadAsync();
			}
            catch (Exception e)
            {
				PortableLogger.Instance.Error("StatisticsPage", e.Message + ":" + e.StackTrace);
            }
			base.OnDisappearing();
		}

        /// <summary>
        /// Instead of popping normally, the view model opens the RemoteControlPage detail and then
        /// pops to the root. A null PopToRoot or a navigation failure is caught and logged.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                viewModel.OpenDetailPage(typeof(RemoteControlPage));
				viewModel.PopToRoot.Invoke();
            }
            catch (Exception e)
            {
				PortableLogger.Instance.Error("StatisticsPage", e.Message + ":" + e.StackTrace);
            }
            // Returning true marks the back press as handled even after an exception, so the
            // default back navigation never runs.
            return true;
            
		}

    }
}
