/*
 * Builds the remote control screen: each constructor creates a RemoteControlViewModel from
 * application services, binds it to the page and then reorders the widget views. In demo mode the
 * geolocation, user management and user permissions services come from the demo registry, while
 * the remaining services always come from the regular one. The view model is loaded when the page
 * appears and unloaded when it disappears, with any failure only logged.
 */
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Configuration.RemoteControl;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Controls;
using Finetuner.Helpers;
using Finetuner.Services;
using Finetuner.Services.Geolocation;
using Finetuner.Services.Hardware;
using Finetuner.Services.RemoteControlWidgetOrdering;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Remote_Control;
using Finetuner.Views.Base;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Services.Feedback;
using Finetuner.Services.MoreOptions;
using Finetuner.Services.UserService;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VMState = Finetuner.Controls.CollapsableCardStateMachine.VMState;
using Finetuner.Views.Remote_Control;

namespace Finetuner.Views
{
    public partial class RemoteControlPage : BaseContentPage
    {
        /// <summary>
        /// Created once in the constructor and used by the appear and disappear handlers, which
        /// still check it for null.
        /// </summary>
        readonly RemoteControlViewModel viewModel;
        /// <summary>
        /// Snapshot of the holder's children taken on the first HandleWidgets call, so that later
        /// calls start from the full set even after Clear has removed hidden views.
        /// </summary>
        IEnumerable<View> remoteControlViews;

        /// <summary>
        /// Same setup as the user constructor but passes a null user; a call with no arguments
        /// binds here rather than to the overload with the optional parameter.
        /// </summary>
        public RemoteControlPage() : base(false)
        {
            InitializeComponent();
            SetItemTemplates();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
			// The final argument is the user, null here, and the remote controller is created
			// according to the demo mode setting.
			viewModel = new RemoteControlViewModel
            (
                Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<IGeolocationService>() : App.Services.FindService<IGeolocationService>(),
                App.Services.FindService<IRemoteControlScreenConfiguration>(),
                App.Services.FindService<ICommunicationInterfaceResolver>(),
                App.Services.FindService<IFeedbackService>(),
                Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>(),
                Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<IUserPermissionsService>() : App.Services.FindService<IUserPermissionsService>(),
                App.Services.FindService<IRemoteControlCustomizationVisibilityService>(),
                App.Services.FindService<IAnalyticsService>(),
                App.Services.FindService<IMoreOptionsService>(),
                new ModalNavigation(),
                HardwareManagerService.Instance.CreateRemoteController(Helpers.Settings.IsDemoMode), null
            );

            // Binding is set before HandleWidgets, so a failure while reordering happens after the
            // view model already exists.
            BindingContext = viewModel;

            // hide or show widgets depending on user configuration
            HandleWidgets();
        }

        /// <summary>
        /// The user, which may be null, is handed to the view model as its last constructor
        /// argument.
        /// </summary>
        public RemoteControlPage(Finetuner.Models.FinetunerUser user = null) : base(false)
        {
            InitializeComponent();
            SetItemTemplates();
            NavigationPage.SetBackButtonTitle(this, string.Empty);
			viewModel = new RemoteControlViewModel
            (
                Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<IGeolocationService>() : App.Services.FindService<IGeolocationService>(),
                App.Services.FindService<IRemoteControlScreenConfiguration>(),
                App.Services.FindService<ICommunicationInterfaceResolver>(),
                App.Services.FindService<IFeedbackService>(),
                Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>(),
                Helpers.Settings.IsDemoMode ? App.DemoServices.FindService<IUserPermissionsService>() : App.Services.FindService<IUserPermissionsService>(),
                App.Services.FindService<IRemoteControlCustomizationVisibilityService>(),
                App.Services.FindService<IAnalyticsService>(),
                App.Services.FindService<IMoreOptionsService>(),
                new ModalNavigation(),
                HardwareManagerService.Instance.CreateRemoteController(Helpers.Settings.IsDemoMode), user
            );

            BindingContext = viewModel;

            // hide or show widgets depending on user configuration
            HandleWidgets();
        }

        /// <summary>
        /// Runs as async void, so load errors are caught and logged here instead of reaching the
        /// caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Skips loading when no view model exists.
                if (viewModel != null)
                {
                    await viewModel.LoadAsync();
                }
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("RemoteControlPage", e.Message + ":" + e.StackTrace);
            }
        }

        /// <summary>
        /// Unloads the view model before the base handler runs; errors are logged and not rethrown.
        /// </summary>
        protected override async void OnDisappearing()
        {
            try
            {
                if (viewModel != null)
                {
                    await viewModel.UnloadAsync();
                }
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error("RemoteControlPage", e.Message + ":" + e.StackTrace);
            }
            base.OnDisappearing();

            // Forces a garbage collection each time the page disappears.
            GC.Collect();
        }

        private void HandleWidgets()
        {
            try
            {
                var remoteControlConfigService = App.Services.FindService<IRemoteControlWidgetOrderService>();

                // Task.Run moves the async lookup to the thread pool, and .Result blocks the
                // calling thread until it finishes; a failure surfaces wrapped in an
                // AggregateException.
                var order = Task.Run(async () => await remoteControlConfigService.GetOrderedVisibleWidgetOrder()).Result;
                IEnumerable<RemoteControlWidget> widgets = order.Widgets;

                // save initial mini-remote view order
                if (remoteControlViews == null)
                    remoteControlViews = remoteControlHolder.Children.ToArray();

                // Views are matched to the ordered widget list by their AutomationId, which serves
                // as the key for each view.
                IEnumerable<View> reorderedViews = RemoteControlPageWidgetUtility.GetOrderedVisibleViews(remoteControlViews.ToArray(), widgets, view => view.AutomationId);

                // Hides the whole remote control area when no widget view remains visible.
                RemoteControlContent.IsVisible = reorderedViews.Any();

                // re-arranging views
                remoteControlHolder.Children.Clear();
                // Children are cleared and re-added in the new order; views left out are detached
                // but stay in the saved snapshot.
                foreach (var view in reorderedViews)
                {
                    remoteControlHolder.Children.Add(view);
                }
            }
            catch (Exception)
            {
                // Rethrows with the stack intact, so a failure here propagates out of the page
                // constructor.
                throw;
            }
        }

        
    }
}
