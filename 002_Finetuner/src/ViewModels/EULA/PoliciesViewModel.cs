/*
 * Lets a user review privacy policies, toggle their acceptance and save the result for one user
 * id. The constructor flag picks between two flows. In the registration flow only unhandled or
 * declined policies are listed, and Save stays disabled while any mandatory policy is unaccepted.
 * In the preferences flow all policies are listed, and saving with a mandatory policy declined
 * asks for confirmation and then resets the app to the welcome page. A shared commandsCanExecute
 * flag blocks all three commands while any one of them runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Authentication;
using Finetuner.Services.BackendResources;
using Finetuner.Services.Navigation;
using Finetuner.Services.Policies;
using Finetuner.Services.UserService;
using Finetuner.Views;
using Finetuner.Views.Base;
using Finetuner.Views.EULA;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Xamarin.Forms;
using Policy = Welsarex.Asgard.Backend.Models.DTO.Policy;

namespace Finetuner.ViewModels.EULA
{
    public class PoliciesViewModel : BaseViewModel
	{
        private readonly IPolicyManagementService policyManagmentService;
        private readonly IBackendResourcesService backendResourcesService;
	    private readonly ILogoutService logoutService;
        private readonly long userId;
	    private readonly bool isRegistartionFlow;
        private ObservableCollection<SelectablePolicy> selectablePolicies;
	    private bool isSaveDisabled;
        private string contactUsMessage;
        /// <summary>
        /// Shared busy gate; each command is also gated by its own can* flag.
        /// </summary>
        private bool commandsCanExecute = true;
        private bool canSave = true;
        private bool canCancel = true;
        private bool canReadPolicies = true;
        /// <summary>
        /// Maps a backend policy name to its localized title and its display sort key. A policy
        /// whose name is missing here makes PopulateCollectionOfPolicies throw
        /// KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<string, (string, int)> PoliciesWithTranslatedTitlesDictionary = new Dictionary<string, (string, int)>()
        {
            {StringConstants.GeneralPolicyName, (AppResource.Policy_General_txt,1) },
            {StringConstants.ApplicationUsageDataPolicyName, (AppResource.Policy_AppUsageData_txt, 2)},
            {StringConstants.AudioProcessorUsageDataPolicyName, (AppResource.Policy_ProcessorUsageData_btn,3) }
        };
        private bool isSaveBtnEnabled = true;

        public PoliciesViewModel(IUserManagementService userManagementService, 
                                 IPolicyManagementService policyManagmentService,
                                 IBackendResourcesService backendResourcesService,
                                 ILogoutService logoutService,
                                 long userId,
                                 bool showOnlyNotHandledPolicies=true)
        {
            Title = AppResource.Policy_Policy_txt;
            this.policyManagmentService = policyManagmentService;
            this.logoutService = logoutService;
            this.backendResourcesService = backendResourcesService;
            this.userId = userId;
            // The optional flag defaults to true, so callers get the registration flow unless they
            // pass false.
            isRegistartionFlow = showOnlyNotHandledPolicies;
            SaveCommand = new Command(async () => await OnSaveCommand(), () => canSave && commandsCanExecute);
            CancelCommand = new Command(async () => await OnCancelCommand(), () => canCancel && commandsCanExecute);
            ReadPoliciesCommand = new Command(async () => await OnReadPoliciesCommand(), () => canReadPolicies && commandsCanExecute);
        }

        public override async Task LoadAsync(object parameter = null)
        {
            IsBusy = true;
            ContactUsMessage = string.Format(AppResource.Policy_Contact_txt, CompanyResources.Company_Address_MailDataProtection,
                CompanyResources.Company_Address_CommissionerDataProtection, CompanyResources.Company_Address_Company);
            // Registration shows only policies still needing a decision; preferences shows
            // everything.
            var policies = isRegistartionFlow ? policyManagmentService.GetUnhandledAndDeclinedPrivacyPolicies() 
                                            : policyManagmentService.GetAllPrivacyPolicies();
            PopulateCollectionOfPolicies(policies);

            // In the preferences flow canSave stays true, so Save is always possible and mandatory
            // rejections are handled at save time instead.
            if (isRegistartionFlow)
            {
                CanSave(!AreThereRejectedMandatoryPolicies());
            }
            IsBusy = false;
            await base.LoadAsync(parameter);
        }

	    public ICommand SaveCommand { get; }
	    public ICommand CancelCommand { get; }
	    public ICommand ReadPoliciesCommand { get; }

        private async Task OnSaveCommand()
        {
            ChangeCommandsCanExeucte(false);
            IsBusy = true;

            var shouldTriggerSaving = true;
            // The registration flow never reaches this prompt, because Save is already disabled
            // there while a mandatory policy is rejected.
            if (!isRegistartionFlow && AreThereRejectedMandatoryPolicies())
            {
                // Saving proceeds only if the dialog returns true; otherwise the method just
                // clears the busy state.
                shouldTriggerSaving = await DisplayDialog("", AppResource.General_Decline_btn,
                    string.Format(AppResource.Policy_MandatoryPolicy_txt, 2),
                    AppResource.General_Cancel_btn, AppResource.General_OK_btn);
            }

            if (shouldTriggerSaving)
            {
                try
                {
                    // Sends the state of every listed policy, not only the changed ones.
                    var policyUpdatedStatesDictionary = GetPolicyStatesAsDictionary();
                    var result = await policyManagmentService.UpdatePolicyAcceptanceState(userId, policyUpdatedStatesDictionary);
                    // A false result shows no message; the page stays as it is and the commands
                    // are re-enabled.
                    if (result)
                    {
                        await DisplayDialog("success.png", AppResource.General_Success_dialog, AppResource.Policy_ResponseSaved_txt, AppResource.General_OK_btn);
                        if(isRegistartionFlow)
                            await HandleSavingFromRegistrationFlow();
                        else
                            await HandleSavingFromPreferencesPage();
                    }
                }
                catch (GeneralException e)
                {
                    await DisplayDialog("error.png", e.ErrorTitle, e.Message, AppResource.General_OK_btn);
                }
            }

            IsBusy = false;
            ChangeCommandsCanExeucte(true);
        }

        private async Task OnCancelCommand()
        {
            ChangeCommandsCanExeucte(false);
            // The bool returned by either handler is not used; the commands are re-enabled in
            // every case.
            if (isRegistartionFlow)
            {
                await HandleCancelingFromRegistrationFlow();
            }
            else
            {
                await HandleCancelingFromPreferencesFlow();
            }

            ChangeCommandsCanExeucte(true);
        }

        private async Task OnReadPoliciesCommand()
        {
            ChangeCommandsCanExeucte(false);
            try
            {
                // Ids are taken in the displayed order, which is descending SortIndex.
                var shownPolicesId = SelectablePolicies.Select(x => x.Id).ToList();
                var policiesToShow = await backendResourcesService.GetPolicyResourcesForIds(shownPolicesId);
                await PushView(new ReadPoliciesPage(policiesToShow), new ViewTransitionArgs(false, true));
            }
            catch (GeneralException e)
            {
                await DisplayDialog("error.png", e.ErrorTitle, e.Message, AppResource.General_OK_btn);
            }

            ChangeCommandsCanExeucte(true);
        }

	    public bool IsSaveBtnEnabled
	    {
            get => isSaveBtnEnabled;
            set => SetObservableProperty(ref isSaveBtnEnabled, value);
        }

	    public ObservableCollection<SelectablePolicy> SelectablePolicies
	    {
	        get => selectablePolicies;
	        set => SetObservableProperty(ref selectablePolicies, value);
	    }

        public bool IsSaveDisabled
        {
            get => isSaveDisabled;
            set => SetObservableProperty(ref isSaveDisabled, value);
        }

        public string ContactUsMessage
        {
            get => contactUsMessage;
            set => SetObservableProperty(ref contactUsMessage, value);
        }

        private async Task<bool> HandleCancelingFromRegistrationFlow()
        {
            var dialogResponse = await DisplayDialog("", AppResource.General_Cancel_title,
                AppResource.Policy_CancelPolicy_dialog, AppResource.General_Cancel_btn,
                AppResource.General_OK_btn);
            // Declining the confirmation leaves the user on this page with nothing changed.
            if (!dialogResponse) return false;
            try
            {
                // Order matters: the backend logout comes first, so a failure is caught below
                // before any navigation or local state is reset. Only after the logout succeeds
                // are the first modal page's stack popped, the main user replaced and storage
                // cleared.
                await logoutService.PerformLogoutAsync();                
                await Application.Current.MainPage.Navigation.ModalStack[0].Navigation.PopToRootAsync();
                Finetuner.Helpers.Settings.MainUser = new FinetunerUser();
                logoutService.ClearStorageAndResetStatefulServices();
                return true;
            }
            catch (BackendRequestFailedException exception)
            {
                await DisplayDialog("error.png", exception.ErrorTitle, exception.Message, AppResource.General_OK_btn);
                return false;
            }
        }

        private async Task<bool> HandleCancelingFromPreferencesFlow()
        {
            var dialogResponse = await DisplayDialog("", AppResource.General_Cancel_title,
                AppResource.General_CancelLooseChanges_dialog, AppResource.General_Cancel_btn,
                AppResource.General_OK_btn);
            // Pops the page only on confirmation but still returns true either way.
            if (dialogResponse)
                await PopView(new ViewTransitionArgs(false, true));
            return true;
        }

        private Dictionary<long, PolicyAcceptanceState> GetPolicyStatesAsDictionary()
        {
            var responseDictionary = new Dictionary<long, PolicyAcceptanceState>();
            foreach (var policy in SelectablePolicies)
            {
                // Add throws ArgumentException if two listed policies share an Id.
                responseDictionary.Add(policy.Id, policy.IsAccepted ? PolicyAcceptanceState.Accepted : PolicyAcceptanceState.Declined);
            }

            return responseDictionary;
        }
        
        private void PopulateCollectionOfPolicies(IEnumerable<Policy> allPrivacyPolicies)
        {
            SelectablePolicies = new ObservableCollection<SelectablePolicy>();

            foreach (var policy in allPrivacyPolicies)
            {
                var isAccepted = policy.AcceptanceState == PolicyAcceptanceState.Accepted;
                var title = PoliciesWithTranslatedTitlesDictionary[policy.Name].Item1;
                var sortIndex = PoliciesWithTranslatedTitlesDictionary[policy.Name].Item2;
                var selectablePolicy = new SelectablePolicy(policy.Id, policy.Name, isAccepted, title, sortIndex, policy.IsMandatory);
                // Only the registration flow watches toggles, because only that flow enables and
                // disables Save live.
                if (isRegistartionFlow)
                {
                    // Removing the handler before adding it ensures each policy has at most one
                    // subscription.
                    selectablePolicy.PropertyChanged -= OnPolicyAcceptanceStateChanged;
                    selectablePolicy.PropertyChanged += OnPolicyAcceptanceStateChanged;
                }
                SelectablePolicies.Add(selectablePolicy);
            }
	        // Sorting is descending, so General (1), AppUsageData (2) and ProcessorUsageData (3)
	        // display as ProcessorUsageData, AppUsageData, General.
	        SelectablePolicies = new ObservableCollection<SelectablePolicy>(SelectablePolicies.OrderByDescending(x => x.SortIndex));
        }

        /// <summary>
        /// Runs on any property change of a policy, and each time re-evaluates the whole list.
        /// </summary>
        private void OnPolicyAcceptanceStateChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            CanSave(!AreThereRejectedMandatoryPolicies());
        }
        
        private void ChangeCommandsCanExeucte(bool value)
        {
            commandsCanExecute = value;
            ((Command) SaveCommand).ChangeCanExecute();
            ((Command) CancelCommand).ChangeCanExecute();
            ((Command)ReadPoliciesCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Keeps the command's CanExecute and the bindable IsSaveBtnEnabled flag in step.
        /// </summary>
        private void CanSave(bool value)
        {
            canSave = value;
            IsSaveBtnEnabled = value;
            ((Command) SaveCommand).ChangeCanExecute();
        }
        
        /// <summary>
        /// Returns false for an empty list. It needs SelectablePolicies to be populated, so it must
        /// run after LoadAsync.
        /// </summary>
        private bool AreThereRejectedMandatoryPolicies()
        {
            var mandatoryPolicies = SelectablePolicies.Where(x => x.IsMandatory);
            var mandatoryPoliciesRejected = mandatoryPolicies.Where(x => !x.IsAccepted);
            return mandatoryPoliciesRejected.Any();
        }

        private async Task<bool> HandleSavingFromPreferencesPage()
        {
            // A declined mandatory policy ends the session locally. The detail page is replaced by
            // an empty base page, the welcome page is pushed modally, the main user is reset and
            // storage is cleared. Unlike the cancel path, no backend logout is requested.
            if (AreThereRejectedMandatoryPolicies())
            {
                ((MasterDetailPage)Application.Current.MainPage).Detail = new BaseNavigationPage(new BaseContentPage(true));
                await Application.Current.MainPage.Navigation.PushModalAsync(
                    new BaseNavigationPage(new WelcomePage()));
                Finetuner.Helpers.Settings.MainUser = new FinetunerUser();
                logoutService.ClearStorageAndResetStatefulServices();
            }
            else
            {
                await PopView(new ViewTransitionArgs(false, true));
            }

            return true;
        }

        /// <summary>
        /// Where the user goes next is decided by the base class from the user's status.
        /// </summary>
        private async Task HandleSavingFromRegistrationFlow()
        {
            await TransitionToPageDependingOfUserStatus();
        }
    }
}
