/*
 * Shows the preferences screen, with a view model built from services found in App.Services and
 * bound as the page's data context. The hardware back button does not pop normally: it opens
 * RemoteControlPage through the view model, then pops to root, logging any failure.
 */
using System;
using Finetuner.Views.Base;
using Xamarin.Forms;
using Welsarex.Core.Diagnostics.Loggers;
using Welsarex.Core;
using Finetuner.Services.Geolocation;
using Finetuner.Services.BackendResources;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.ViewModels.SettingsVM.Preferences;
using Finetuner.Services.Feedback.FeedbackDialog;

namespace Finetuner.Views
{
    public partial class PreferencesPage : BaseContentPage
    {
        private readonly PreferencesViewModel viewModel;

        public PreferencesPage() :base(false)
        {
            InitializeComponent();

            // Pages pushed on top of this one show an empty back-button label.
            NavigationPage.SetBackButtonTitle(this, string.Empty);

            viewModel = new PreferencesViewModel(App.Services.FindService<IGeolocationService>(),
                                                 App.Services.FindService<IBackendResourcesService>(),
                                                 App.Services.FindService<IAnalyticsService>(),
                                                 App.Services.FindService<IFeedbackDialogService>()
                                                );

            BindingContext = viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                viewModel.OpenDetailPage(typeof(RemoteControlPage), null);
                // If PopToRoot is unset, Invoke throws and the catch below logs it.
                viewModel.PopToRoot.Invoke();
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Error("PreferencesPage", ex.Message + ":" + ex.StackTrace);
            }

            // Returning true marks the press as handled, so Xamarin.Forms skips its default pop
            // even when the try failed.
            return true;
        }
    }
}
