/*
 * Backs the preferences screen. Four commands open the app information page, the terms and
 * conditions text fetched from the backend, the privacy policies page and the feedback dialog. A
 * LocationEnabled switch reads and writes the geolocation service's permission to store the user
 * location. All four commands share one canExecute flag, so none can start while another runs.
 * Each handler clears the flag first and sets it again before returning normally.
 */
using System.Threading.Tasks;
using Finetuner.Resource;
using Finetuner.Services.BackendResources;
using Finetuner.Services.Feedback.FeedbackDialog;
using Finetuner.Services.Geolocation;
using Finetuner.Services.Navigation;
using Finetuner.Views.EULA;
using Finetuner.Views.Settings.Preferences;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using System.Collections.Generic;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Xamarin.Forms;

namespace Finetuner.ViewModels.SettingsVM.Preferences
{
    public class PreferencesViewModel : BaseViewModel
    {
        private readonly IGeolocationService geolocationService;
        private readonly IBackendResourcesService backendResourcesService;
        private readonly IFeedbackDialogService feedbackDialogService;
        private readonly IAnalyticsService analyticsService;

        private bool locationEnabled;
        /// <summary>
        /// Shared gate for all four commands, toggled only through ChangeCanExecute.
        /// </summary>
        private bool canExecute = true;

        public PreferencesViewModel(IGeolocationService geolocationService, IBackendResourcesService backendResourcesService, IAnalyticsService analyticsService,
            IFeedbackDialogService feedbackDialogService)
        {
            this.geolocationService = geolocationService;
            this.backendResourcesService = backendResourcesService;
            this.feedbackDialogService = feedbackDialogService;
            this.analyticsService = analyticsService;

            OpenAppInformationCommand = new Command(async () => await OnOpenAppInformation(), () => canExecute);
            
            OpenTermsConditionsCommand = new Command(async () => await OnOpenTermsConditions(), () => canExecute);
            
            OpenPrivacyPoliciesCommand = new Command(async () => await OnOpenPrivacyPolicies(), () => canExecute);
            
            OpenFeedbackCommand = new Command(async () => await OnOpenFeedback(), () => canExecute);

            // Goes through the property setter, so the current value is also written back to the
            // geolocation service during construction.
            LocationEnabled = geolocationService.CanStoreUserLocation();
            analyticsService.TrackEvent("SettingsPageOpened");
        }

        public Command OpenAppInformationCommand { get; private set; }
        public Command OpenTermsConditionsCommand { get; private set; }
        public Command OpenPrivacyPoliciesCommand { get; private set; }
        public Command OpenFeedbackCommand { get; private set; }       

        /// <summary>
        /// Updates the flag before asking each command to re-evaluate, so all four see the new
        /// value.
        /// </summary>
        private void ChangeCanExecute(bool enable)
        {
            canExecute = enable;
            OpenAppInformationCommand.ChangeCanExecute();
            OpenPrivacyPoliciesCommand.ChangeCanExecute();
            OpenTermsConditionsCommand.ChangeCanExecute();
            OpenFeedbackCommand.ChangeCanExecute();
        }

        private async Task OnOpenAppInformation()
        {
            ChangeCanExecute(false);

            await PushView(new AppInformationPage(), new ViewTransitionArgs(false, true));

            ChangeCanExecute(true);
        }

        private async Task OnOpenTermsConditions()
        {
            ChangeCanExecute(false);

            // Stays null unless the fetch succeeds, and the failure branch returns before it would
            // be used.
            List<string> termsConditionsPolicyList = null;

            // A caught GeneralException is shown with its own title and message, and the handler
            // returns with the commands re-enabled.
            try
            {
                var termsConditionsPolicyHtml = await backendResourcesService.GetPolicyTextByName(StringConstants.TermsAndConditionsPolicyName);
                // The policy page takes a list, which here holds the single fetched policy string.
                termsConditionsPolicyList = new List<string> { termsConditionsPolicyHtml };
            }
            catch (GeneralException e)
            {
                await DisplayDialog("error.png", e.ErrorTitle, e.Message, AppResource.General_OK_btn, null);

                ChangeCanExecute(true);

                return;
            }

            await PushView(new ReadPoliciesPage(termsConditionsPolicyList), new ViewTransitionArgs(false, true));

            ChangeCanExecute(true);
        }

        private async Task OnOpenPrivacyPolicies()
        {
            ChangeCanExecute(false);

            // Reads Settings.MainUser.Id, so a main user must be set when this runs.
            await PushView(new PoliciesPage(Settings.MainUser.Id, false), new ViewTransitionArgs(false, true));

            ChangeCanExecute(true);
        }

        private async Task OnOpenFeedback()
        {
            ChangeCanExecute(false);
            // In demo mode only the unavailable-feature dialog appears, and no analytics event is
            // sent.
            if (Settings.IsDemoMode)
            {
                await DisplayDialog("error.png", AppResource.DemoMode_Demo_txt, AppResource.DemoMode_FeatureNotAvailable_error, AppResource.General_Continue_btn, null);
            }
            else
            {
                await feedbackDialogService.ShowDialogManuallyAsync();
                analyticsService.TrackEvent("FeedbackScreenManuallyOpened");
            }
            ChangeCanExecute(true);
        }


        public bool LocationEnabled
        {
            get => locationEnabled;
            // Each assignment, including the one in the constructor, updates the bound value and
            // then forwards it to the geolocation service.
            set
            {
                this.SetObservableProperty(ref locationEnabled, value);
                geolocationService.EnableStoringUserLocation(value);
            }
        }
    }
}
