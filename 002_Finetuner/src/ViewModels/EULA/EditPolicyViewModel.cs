/*
 * Shows one policy's HTML text and records whether the user accepts or declines it. LoadAsync
 * reads the policy state from the policy management service by its id, then fetches the text by
 * the policy's name from backend resources. Agree and Decline share one enable flag and set IsBusy
 * while they run. An accepted policy leads on to the policies list. A confirmed decline logs out,
 * pops the first modal page's navigation to its root, replaces the stored main user and clears
 * storage.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Exceptions;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Authentication;
using Finetuner.Services.BackendResources;
using Finetuner.Services.Policies;
using Finetuner.Services.DataStorage.RestService;
using Xamarin.Forms;
using Finetuner.Helpers;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Finetuner.Views.EULA;
using Finetuner.Services.Navigation;

namespace Finetuner.ViewModels.EULA
{
    /// <summary>
    /// One instance serves one policy for one user: both ids are fixed at construction and are used
    /// for every read and update.
    /// </summary>
    public class EditPolicyViewModel : BaseViewModel
    {

        private readonly IBackendResourcesService backendResourcesService;
        private readonly IPolicyManagementService policyManagmentService;
        private readonly ILogoutService logoutService;

        private readonly long policyStateId;
        private readonly long userId;

        public EditPolicyViewModel(long userId, long policyStateId, IPolicyManagementService policyManagmentService,
                                   IBackendResourcesService backendResourcesService, ILogoutService logoutService)
        {
            this.logoutService = logoutService;
            this.policyManagmentService = policyManagmentService;
            this.backendResourcesService = backendResourcesService;

            this.policyStateId = policyStateId;
            this.userId = userId;

            Title = AppResource.Policy_Policy_txt;

            // Both commands read the same commandsCanExecute flag, so disabling one always
            // disables the other.
            AgreeCommand = new Command(async () => await OnAgreeCommand(), () => commandsCanExecute);
            DeclineCommand = new Command(async () => await OnDeclineCommand(), () => commandsCanExecute);
        }

        /// <summary>
        /// Any failure from GetPolicy or the text fetch propagates, after IsBusy is reset.
        /// </summary>
        public override async Task LoadAsync(object parameter = null)
        {
            IsBusy = true;

            try
            {
                // GetPolicy is not awaited. The Name it returns keys the text lookup and also
                // becomes the displayed Name.
                var policyState = policyManagmentService.GetPolicy(policyStateId);

                var policyText = await backendResourcesService.GetPolicyTextByName(policyState.Name);

                // PolicyHtml and Name are assigned only after both lookups succeed, so a failed
                // load leaves the previous values in place.
                PolicyHtml = policyText;
                Name = policyState.Name;
            }
            finally
            {
                IsBusy = false;
            }

            // Reached only when nothing escaped the try; the finally block has already cleared
            // IsBusy.
            await base.LoadAsync(parameter);
        }

        private string policyHtml;
        public string PolicyHtml
        {
            get => policyHtml;
            set
            {
                // OnPropertyChanged runs after SetObservableProperty on every assignment, whatever
                // SetObservableProperty itself decides to raise.
                SetObservableProperty(ref policyHtml, value, nameof(PolicyHtml));
                OnPropertyChanged(nameof(PolicyHtml));
            }
        }

        private string name;
        public string Name
        {
            get => name;
            set => SetObservableProperty(ref name, value, nameof(Name));
        }

        // Commands
        public ICommand AgreeCommand { get; }
        public ICommand DeclineCommand { get; }

        /// <summary>
        /// Change this flag only through ChangeCanExecute, so that both commands re-query their
        /// CanExecute state.
        /// </summary>
        private bool commandsCanExecute = true;

        /// <summary>
        /// The casts rely on both properties holding the Command instances created in the
        /// constructor.
        /// </summary>
        private void ChangeCanExecute(bool value)
        {
            commandsCanExecute = value;

            ((Command)AgreeCommand).ChangeCanExecute();
            ((Command)DeclineCommand).ChangeCanExecute();
        }

        private async Task OnAgreeCommand()
        {
            // Disabling before the await stops a second tap from sending another update while the
            // first is still pending.
            ChangeCanExecute(false);
            IsBusy = true;

            try
            {
                // On success the policies list is pushed onto the same navigation stack, where the
                // pages after it (missing data) push too. A false result leaves the page open with
                // nothing shown.
                var result = await policyManagmentService.UpdatePolicyAcceptanceState(userId, policyStateId, PolicyAcceptanceState.Accept);
                if (result)
                {
                    await PushView(new PoliciesPage(userId, true), new ViewTransitionArgs(isModal: false, isAnimated: false));
                }
            }
            catch (GeneralException e)
            {
                // A GeneralException is shown as a dialog, and the page stays on screen with the
                // commands re-enabled below.
                await DisplayDialog("error.png", e.ErrorTitle, e.Message, AppResource.General_OK_btn, null);
            }

            // This also runs after a successful push, so the commands are enabled again if the
            // user comes back to this page.
            IsBusy = false;
            ChangeCanExecute(true);
        }

        private async Task OnDeclineCommand()
        {
            ChangeCanExecute(false);

            IsBusy = true;

            // The decline is sent only when the dialog returns true. The mandatory-policy text is
            // formatted with 2 as its argument.
            var dialogResponse = await DisplayDialog("", AppResource.General_Cancel_title, string.Format(AppResource.Policy_MandatoryPolicy_txt, 2), AppResource.General_Cancel_btn, AppResource.General_OK_btn);
            if (dialogResponse)
            {
                try
                {
                    // The backend is told about the decline before any local teardown happens.
                    var result = await policyManagmentService.UpdatePolicyAcceptanceState(userId, policyStateId, PolicyAcceptanceState.Decline);
                    if (result)
                    {
                        // The order is logout, then navigation, then the user reset, then storage
                        // clearing; the stored main user is replaced only after the pages are
                        // popped.
                        await logoutService.PerformLogoutAsync();

                        // Indexes the first entry of the modal stack, which throws when that stack
                        // is empty.
                        await Application.Current.MainPage.Navigation.ModalStack[0].Navigation.PopToRootAsync();

                        Settings.MainUser = new FinetunerUser();

                        logoutService.ClearStorageAndResetStatefulServices();
                    }
                }
                catch (BackendRequestFailedException requestFailedException)
                {
                    // Caught ahead of GeneralException; both paths show the same kind of error
                    // dialog.
                    await DisplayDialog("error.png", requestFailedException.ErrorTitle, requestFailedException.Message, AppResource.General_OK_btn, null);
                }
                catch (GeneralException e)
                {
                    await DisplayDialog("error.png", e.ErrorTitle, e.Message, AppResource.General_OK_btn, null);
                }
            }

            // Reached whether the user cancelled the dialog or went through with the decline.
            IsBusy = false;
            ChangeCanExecute(true);
        }
    }
}
