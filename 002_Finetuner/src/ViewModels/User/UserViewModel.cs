/*
 * Backs a user's profile page. It holds the displayed user and exposes the profile details, the
 * managed-users and guardians lists, a "more options" menu and the commands for taps and
 * navigation. Assigning CurrentUser does most of the work: it rebuilds the detail rows, the name,
 * the flags and the menu entries. LoadAsync then swaps in the cached copy of that user from
 * Helpers.Settings, decides whether to show the communication-type selector, rebuilds the menu and
 * re-enables commands. A shared commandsCanExecute flag switches off the tap commands while a page
 * push or menu is in progress, and profile deletion goes through precondition checks, two
 * confirmations, the service call and a navigation change.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Extensions;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Repositories.BackendResourcesRepository;
using Finetuner.Services.BackendResources;
using Finetuner.Services.Country.ConverterService;
using Finetuner.Services.Hardware.Descriptor;
using Finetuner.Services.Localization;
using Finetuner.Services.MoreOptions;
using Finetuner.Services.UserService;
using Finetuner.Services.UserService.ChangeActiveProcessor;
using Finetuner.Services.UserService.DeleteProfile;
using Finetuner.ViewModels.Adapters;
using Finetuner.Views;
using Finetuner.Views.Base;
using Finetuner.Views.ChangeActiveProcessor;
using Finetuner.Views.Hardware;
using Finetuner.Views.RefreshProcessors;
using Finetuner.Views.User;
using Finetuner.Views.Wizard;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Finetuner.Exceptions;
using Finetuner.Services.Navigation;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.User
{
    public class UserViewModel : BaseViewModel
    {
        private readonly ICommunicationInterfaceConfiguration communicationInterfaceConfiguration = null;
        private readonly IUserManagementService userManagementService = null;
        private readonly IDeleteUserProfileService deleteUserProfileService = null;
        private readonly IAnalyticsService analyticsService = null;
        private readonly ICountryConverterService countryConverterService = null;
        private readonly INavigation navigationService= null;
        private readonly IModalNavigation modalService = null;
        private readonly IMoreOptionsService moreOptionsService = null;
        private readonly IChangeActiveProcessorService changeActiveProcessorService = null;
        /// <summary>
        /// Supplies the culture whose string comparer orders the ManagedUsers and Managers lists.
        /// </summary>
        private readonly ILocalize localize;

        private bool hasMenuOptions;
        /// <summary>
        /// Shared gate read by the can-execute predicates of every tap command except
        /// CommunicationTypeSelectedCommand. Write it only through ChangeCommandsCanExecute,
        /// because that method also raises ChangeCanExecute so bound controls refresh.
        /// </summary>
        private bool commandsCanExecute = true;
        private bool canOpenMoreOptions = true;
        private bool canOpenWizard = true;
        /// <summary>
        /// Menu entries built by InitializeMoreOptions. The whole array is replaced on every
        /// rebuild and is never changed in place, so an open menu keeps the set it was given.
        /// </summary>
        private System.Collections.Generic.IEnumerable<MoreOptionsEntry> moreOptionsEntries;
        private bool hasManagedUsers;
        private bool hasManagers;
        private string nameAndSurname;

        private FinetunerUser currentUser;

        /// <summary>
        /// The displayed user's guardians, excluding the user itself, ordered by FullName when
        /// UpdateCurrentUserFromLocalCache runs.
        /// </summary>
        public ObservableCollection<FinetunerUser> Managers { get; } = new ObservableCollection<FinetunerUser>();

        /// <summary>
        /// People managed by the displayed user, excluding the user itself, filled and ordered the
        /// same way as Managers.
        /// </summary>
        public ObservableCollection<FinetunerUser> ManagedUsers { get; } = new ObservableCollection<FinetunerUser>();

        private bool isUserInformationShown = false;
        private bool gotBackFromMoreOptions = false;
        private bool noDevicesAvailable = false;
        private bool hasPermissionToPair = true;
        private bool isMoreOptionsShown = false;
        private CommunicationInterface communicationType = CommunicationInterface.NotDefined;
        private bool communicationTypeVisible = false;

        /// <summary>
        /// Detail rows for the profile (date of birth, email, address). UpdateUserInformation
        /// always leaves at least one row in it.
        /// </summary>
        public ObservableCollection<UserInformationHolder> UserInformation { get; } = new ObservableCollection<UserInformationHolder>();

        /// <summary>
        /// Every service except localize is checked and throws ArgumentNullException when null.
        /// currentUserToDisplay is dereferenced right away (in the CurrentUser setter and the name
        /// line below), so a null user throws NullReferenceException.
        /// </summary>
        public UserViewModel(
            FinetunerUser currentUserToDisplay,
            ICommunicationInterfaceConfiguration communicationInterfaceConfiguration,
            IUserManagementService userManagementService,
            IDeleteUserProfileService deleteUserProfileService,
            ICountryConverterService countryConverterService,
            IAnalyticsService analyticsService,
            INavigation navigationService,
            IModalNavigation modalService,
            IMoreOptionsService moreOptionsService,
            IChangeActiveProcessorService changeActiveProcessorService,
            ILocalize localize
            )
        {
            this.communicationInterfaceConfiguration = communicationInterfaceConfiguration ?? throw new ArgumentNullException(nameof(communicationInterfaceConfiguration));
            this.userManagementService = userManagementService ?? throw new ArgumentNullException(nameof(userManagementService));
            this.deleteUserProfileService = deleteUserProfileService ?? throw new ArgumentNullException(nameof(deleteUserProfileService));
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            this.countryConverterService = countryConverterService ?? throw new ArgumentNullException(nameof(countryConverterService));
            this.navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            this.modalService = modalService ?? throw new ArgumentNullException(nameof(modalService));
            this.moreOptionsService = moreOptionsService ?? throw new ArgumentNullException(nameof(moreOptionsService));
            this.changeActiveProcessorService = changeActiveProcessorService ?? throw new ArgumentNullException(nameof(changeActiveProcessorService));
            this.localize = localize;

            Title = Resource.AppResource.UserPage_Profile_txt;
            // Assigning the property rather than the field runs the full setter. The detail rows,
            // name, guardian and device flags, pairing permission and menu are therefore built
            // during construction, before LoadAsync runs.
            CurrentUser = currentUserToDisplay;
            // With an empty last name, Trim drops the trailing space, so only the first name
            // remains.
            NameAndSurname = $"{currentUserToDisplay.FirstName} {currentUserToDisplay.LastName}".Trim();
            // HasManagedUsers is computed only here; later CurrentUser assignments do not update
            // it.
            HasManagedUsers = CurrentUser.ManagedUsers.Any();
            HasManagers = CurrentUser.Managers.Any();

            ShowDeviceDetailsCommand = new Command(OnShowDeviceDetailsCommand);
            // Each predicate reads commandsCanExecute when it is queried, so toggling the field
            // plus ChangeCanExecute is enough to enable or disable the bound controls.
            ShowUserDetailsCommand = new Command(OnShowUserDetailsCommand, () => { return commandsCanExecute; });
            OpenMoreOptionsCommand = new Command(async () => await OnOpenMoreOptionsAsync(), () => canOpenMoreOptions && commandsCanExecute);
            // The generic commands ignore their parameter in the predicate; only the shared flag
            // decides.
            ProcessorSelectedCommand = new Command<MedicalDevice>(async (proc) => await OnProcessorTapped(proc), (_) => commandsCanExecute);
            ManagedUserTappedCommand = new Command<FinetunerUser>(async (usr) => await OnManagedUserTappedCommand(usr), (_) => commandsCanExecute);
            ShowConnectionWizardPageCommand = new Command(async () => await OnShowConnectionWizardPageCommand(), () => canOpenWizard && commandsCanExecute);
            // This command has no predicate, so it stays enabled while the other commands are
            // disabled.
            CommunicationTypeSelectedCommand = new Command<CommunicationInterface>(async (communicationInterface) => await CommunicationTypeSelected(communicationInterface));

            // Recorded once for each view model instance, not on each LoadAsync.
            analyticsService.TrackEvent("UserPageOpened");
        }

        public override async Task LoadAsync(object parameter=null)
        {
            // Must run first: it can replace CurrentUser with the cached instance, and the next
            // two steps read that user's devices and permissions.
            UpdateCurrentUserFromLocalCache();
            await UpdateSupportedCommunicationInterfaceControl();
            // Rebuilt here even though the CurrentUser setter already builds the menu. When no
            // cached user matches, the setter does not run again, and the permissions in
            // Helpers.Settings may have changed since construction.
            InitializeMoreOptions();
            // This is the shown place that turns the commands back on after a menu selection
            // navigated away.
            ChangeCommandsCanExecute(true);

            await base.LoadAsync(parameter);
        }

        public bool HasMenuOptions
        {
            get => hasMenuOptions;
            set => this.SetObservableProperty(ref hasMenuOptions, value);
        }

        /// <summary>
        /// Builds the menu entries in a fixed order. Personalize, pair and guardians appear only
        /// for an administrator, and guardians also needs at least one manager.
        /// Set-active-processor appears when either side has more than one processor on one
        /// interface. Refresh needs the administrator or controller role, no demo mode and at least
        /// one audio processor. Delete needs the administrator role. Roles come from the main
        /// user's permissions whose UserId equals the displayed user's Id.
        /// </summary>
        private void InitializeMoreOptions()
        {
            var mainUser = Helpers.Settings.MainUser;
            var options = new System.Collections.Generic.List<MoreOptionsEntry>();

            // Administrator means at least one permission targets CurrentUser.Id with
            // Role.Administrator. A null main user or a null permission list makes the chain null,
            // so none of the administrator entries are added.
            if (mainUser?.Permissions?.Where(permission => permission.UserId == CurrentUser.Id)?.FirstOrDefault(p => p.Role == Role.Administrator) != null)
            {
                var personalizeProfileEntry = new MoreOptionsEntry(
                    title: Resource.AppResource.UserPage_PersonalizeProfile_txt,
                    automationId: nameof(AutomationIds.OpenPresonalizeUserDataPageButton),
                    selectHandler: async () =>
                    {
                        var page = new EditUserPage(CurrentUser);
                        await navigationService.PushAsync(page);
                    });
                options.Add(personalizeProfileEntry);

                var linkAudioProcessorsEntry = new MoreOptionsEntry(
                    title: Resource.AppResource.UserPage_PairProcessor_txt,
                    automationId: nameof(AutomationIds.OpenLinkAudioProcessorsPageButton),
                    selectHandler: async () =>
                    {
                        // Any exception from the device check or the tracking call is swallowed,
                        // so analytics can never stop the scanning page from opening.
                        try
                        {
                            if (currentUser?.MedicalDevices?.Any() == true)
                                analyticsService.TrackEvent("ConnectionWizardOpenedWithAlreadyLinkedAudioProcessors");
                        }
                        catch
                        {
                        }
                        // Clears any previously chosen interface so that scanning starts with
                        // CommunicationInterface.NotDefined.
                        Helpers.Settings.SelectedCommunicationInterface = CommunicationInterface.NotDefined;
                        var page = new ScanningPage();
                        // Scanning opens modally inside its own navigation page, while the
                        // personalize, guardians and active-processor pages are pushed onto the
                        // normal stack.
                        await modalService.PushAsync(new BaseNavigationPage(page));
                    });
                options.Add(linkAudioProcessorsEntry);

                // Evaluated when the menu is built, so a guardian added later appears only after
                // the next rebuild.
                if (CurrentUser.Managers.Any())
                {
                    var guardiansEntry = new MoreOptionsEntry(
                        title: Resource.AppResource.General_Guardians_txt,
                        automationId: nameof(AutomationIds.OpenGuardiansPageButton),
                        selectHandler: async () =>
                        {
                            var page = new GuardiansPage(CurrentUser);
                            await navigationService.PushAsync(page);
                        });
                    options.Add(guardiansEntry);
                }
            }

            if (ShouldShowSetActiveProcessorMenuItem())
            {
                var setActiveProcessorSideEntry = new MoreOptionsEntry(
                    title: Resource.AppResource.UserPage_ActiveProcessor_txt,
                    automationId: nameof(AutomationIds.OpenChangeActiveProcessorPageButton),
                    selectHandler: async () =>
                    {
                        var page = new ChangeActiveProcessorPage(CurrentUser.Id);
                        await navigationService.PushAsync(page);
                    });

                options.Add(setActiveProcessorSideEntry);
            }

            // This check also accepts Role.Controller, so a controller can refresh processors
            // without being offered the administrator entries.
            if (mainUser?.Permissions?.Where(permission => permission.UserId == CurrentUser.Id)?.Where(permission =>
                permission.Role == Role.Administrator || permission.Role == Role.Controller)?.FirstOrDefault() != null)
            {
                if (Helpers.Settings.IsDemoMode == false)
                {
                    // Offered only when at least one device is of type
                    // MedicalDeviceType.AudioProcesor.
                    if (currentUser.MedicalDevices.Where(device => device.Type == MedicalDeviceType.AudioProcesor).Any())
                    {
                        var refreshEntry = new MoreOptionsEntry(
                            title: Resource.AppResource.UserPage_RefreshProcessor_txt,
                            automationId: nameof(AutomationIds.OpenRefreshProcessorsPageButton),
                            selectHandler: async () =>
                            {
                                var page = new RefreshProcessorsPage(CurrentUser);
                                await modalService.PushAsync(new BaseNavigationPage(page));
                            });
                        options.Add(refreshEntry);
                    }
                }
            }

            if (mainUser?.Permissions?.Where(permission => permission.UserId == CurrentUser.Id)?.FirstOrDefault(p => p.Role == Role.Administrator) != null)
            {
                var deleteEntry = new MoreOptionsEntry(
                    title: Resource.AppResource.UserPage_DeleteProfile_txt,
                    automationId: nameof(AutomationIds.StartDeleteProfileFlowButton),
                    selectHandler: async () =>
                    {
                        await HandleDeleteUserProfileAsync();
                    });
                options.Add(deleteEntry);
            }

            // Snapshots the list as an array so that OnOpenMoreOptionsAsync works with a stable
            // set.
            moreOptionsEntries = options.ToArray();

            // Lets bindings know whether any entry was added for this user and permission set.
            HasMenuOptions = moreOptionsEntries.Any();
        }

        /// <summary>
        /// True when the left side or the right side has two or more processors that share an
        /// interface, so there is a choice of which one is active.
        /// </summary>
        private bool ShouldShowSetActiveProcessorMenuItem()
        {
            return AreThereProcessorsOnSameSideWithSameInterface(Side.Left) || 
                AreThereProcessorsOnSameSideWithSameInterface(Side.Right);
        }

        /// <summary>
        /// Counts the devices on the given side per interface. Example: two left devices, both
        /// flagged BluetoothLe, give a count of 2, which is greater than 1, so the result is true.
        /// One BluetoothLe device on each side gives a count of 1 per side, so the result is false.
        /// </summary>
        private bool AreThereProcessorsOnSameSideWithSameInterface(Side side)
        {
            // Despite the variable name, this holds the devices on whichever side was passed. A
            // null device list yields null, and the lifted comparisons below then evaluate to
            // false.
            System.Collections.Generic.List<MedicalDevice> allLeftProcessors = CurrentUser.MedicalDevices?
                .Where(x => x.Side == side)
                .ToList();
            // Each interface is counted on its own. A device flagged for both interfaces counts in
            // both tallies, while one BluetoothLe-only and one WirelessRelay-only device on the
            // same side give false.
            if (allLeftProcessors?.Where(x => x.CommunicationInterfaces.HasFlag(CommunicationInterface.BluetoothLe)).Count() > 1 ||
                allLeftProcessors?.Where(x => x.CommunicationInterfaces.HasFlag(CommunicationInterface.WirelessRelay)).Count() > 1)
                return true;
            return false;
        }

        public ICommand CommunicationTypeSelectedCommand { get; }

        private async Task CommunicationTypeSelected(CommunicationInterface communicationInterface)
        {
            // Only saves the choice for this user id; CommunicationType is not reassigned here.
            await communicationInterfaceConfiguration.SaveAsync(CurrentUser.Id, communicationInterface);
        }

        /// <summary>
        /// Sets the shared flag, then raises ChangeCanExecute on the six gated commands. The casts
        /// rely on the constructor having created them as Command instances.
        /// </summary>
        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)ShowDeviceDetailsCommand).ChangeCanExecute();
            ((Command)ShowUserDetailsCommand).ChangeCanExecute();
            ((Command)OpenMoreOptionsCommand).ChangeCanExecute();
            ((Command)ProcessorSelectedCommand).ChangeCanExecute();
            ((Command)ManagedUserTappedCommand).ChangeCanExecute();
            ((Command)ShowConnectionWizardPageCommand).ChangeCanExecute();
        }

        public ICommand ShowDeviceDetailsCommand { get; private set; }

        private void OnShowDeviceDetailsCommand()
        {
            // Switches the page from the user-details section back to the devices section.
            IsUserInformationShown = false;
        }

        public ICommand OpenMoreOptionsCommand { get; }

        /// <summary>
        /// Ignored while IsBusy (for example during a deletion) or when the menu has no entries.
        /// Commands are disabled while the menu is open. They are re-enabled here only when the
        /// menu is closed or dismissed, or when delete was chosen. After any other selection they
        /// stay disabled until LoadAsync runs.
        /// </summary>
        private async Task OnOpenMoreOptionsAsync()
        {
            if (IsBusy)
                return;
            if (moreOptionsEntries.IsEmpty())
                return;
            ChangeCommandsCanExecute(false);

            var result = await moreOptionsService.ShowMoreOptions(moreOptionsEntries);
            if (result.DialogResult == MoreOptionsDialogResult.UserClosed
                || result.DialogResult == MoreOptionsDialogResult.SystemDismissed)
            {
                ChangeCommandsCanExecute(true);
            }
            else if (result.SelectedEntry.HasValue && result.SelectedEntry.Value.AutomationId == nameof(AutomationIds.StartDeleteProfileFlowButton))
            {
                ChangeCommandsCanExecute(true);
            }
        }

        private async Task HandleDeleteUserProfileAsync()
        {
            // The rules differ depending on whether the displayed profile is the logged-in user's
            // own profile or the profile of someone that user manages.
            if (userManagementService.IsUserTheLoggedInUser(CurrentUser.Id))
                await HandledDeletionOfTheLoggedInUserAsync();
            else
                await HandledDeletionOfTheManagedUserAsync();
        }

        private async Task HandledDeletionOfTheManagedUserAsync()
        {
            // A managed profile is blocked when the person has an account of their own or more
            // than one guardian. Each error message includes the person's full name.
            if (deleteUserProfileService.HasTheUserAnAccountOfHisOwn(CurrentUser.Id))
            {
                await DisplayDialog.Invoke("error.png", Resource.AppResource.General_Error_error, string.Format(Resource.AppResource.UserPage_DeleteProfile_Account_error, CurrentUser.FullName), Resource.AppResource.General_OK_btn, null);
            }
            else if (deleteUserProfileService.HasTheUserMoreThenOneGuardian(CurrentUser.Id))
            {
                await DisplayDialog.Invoke("error.png", Resource.AppResource.General_Error_error, string.Format(Resource.AppResource.UserPage_DeleteProfile_Guardian_error, CurrentUser.FullName), Resource.AppResource.General_OK_btn, null);
            }
            else
            {
                await StartDeleteProfileFlowAsync(false);
            }
        }

        private async Task HandledDeletionOfTheLoggedInUserAsync()
        {
            // The three helpers below split the case "has managed users or guardians" into exactly
            // one branch each. Deletion starts only when the logged-in user has neither.
            if (HasAnyManagedUsers())
            {
                await DisplayDialog.Invoke("error.png", Resource.AppResource.General_Error_error, Resource.AppResource.UserPage_DeleteMyProfile_Supported_error, Resource.AppResource.General_OK_btn, null);
            }
            else if (HasAnyGuardians())
            {
                await DisplayDialog.Invoke("error.png", Resource.AppResource.General_Error_error, Resource.AppResource.UserPage_DeleteMyProfile_Guardian_error, Resource.AppResource.General_OK_btn, null);
            }
            else if (HasAnyManagedUsersAndGuardians())
            {
                await DisplayDialog.Invoke("error.png", Resource.AppResource.General_Error_error, Resource.AppResource.UserPage_DeleteMyProfile_GuardianSupported_error, Resource.AppResource.General_OK_btn, null);
            }
            else
            {
                await StartDeleteProfileFlowAsync(true);
            }
        }

        /// <summary>
        /// Example: with managed users and no guardians this returns true. With both, this and
        /// HasAnyGuardians return false, and HasAnyManagedUsersAndGuardians returns true.
        /// </summary>
        private bool HasAnyManagedUsers()
        {
            return deleteUserProfileService.HasLoggedInUserManagedUsers() && !deleteUserProfileService.HasLoggedInUserGuardians();
        }

        private bool HasAnyGuardians()
        {
            return !deleteUserProfileService.HasLoggedInUserManagedUsers() && deleteUserProfileService.HasLoggedInUserGuardians();
        }

        private bool HasAnyManagedUsersAndGuardians()
        {
            return deleteUserProfileService.HasLoggedInUserManagedUsers() && deleteUserProfileService.HasLoggedInUserGuardians();
        }

        /// <summary>
        /// Both confirmations must return true before anything is deleted. IsBusy is set around the
        /// deletion, which also blocks OnOpenMoreOptionsAsync. Exceptions from the service and the
        /// navigation are caught inside DeleteProfileAsync, so IsBusy is normally cleared after a
        /// failed deletion as well.
        /// </summary>
        private async Task StartDeleteProfileFlowAsync(bool IsLoggedInUserCurrentUser)
        {
            bool response = await ShowFirstDialogAsync(IsLoggedInUserCurrentUser);
            if (response)
            {
                response = await ShowSecondDialogAsync(IsLoggedInUserCurrentUser);
                if (response)
                {
                    IsBusy = true;
                    await DeleteProfileAsync(IsLoggedInUserCurrentUser);
                    IsBusy = false;
                }
            }
        }

        /// <summary>
        /// On a backend failure its title and message are shown and navigation stays put. Any other
        /// exception shows a general error dialog with its message, and the page stays open.
        /// </summary>
        private async Task DeleteProfileAsync(bool IsLoggedInUserCurrentUser)
        {
            try
            {
                await deleteUserProfileService.DeleteProfileAsync(CurrentUser.Id, IsLoggedInUserCurrentUser);
                // Navigation runs only after the service call succeeds; a throw skips it and goes
                // to the handlers below.
                await PopNavigationAsync(IsLoggedInUserCurrentUser);
            }
            catch (BackendRequestFailedException requestFailedExc)
            {
                await DisplayDialog.Invoke("error.png", requestFailedExc.ErrorTitle, requestFailedExc.Message, Resource.AppResource.General_OK_btn, null);
                return;
            }
            catch (Exception exc)
            {
                await DisplayDialog.Invoke("error.png", Resource.AppResource.General_Error_error, exc.Message, Resource.AppResource.General_OK_btn, null);
            }
        }

        /// <summary>
        /// After deleting their own profile, the user gets a reset navigation with the welcome page
        /// shown modally. After deleting a managed profile, the logged-in user's profile page is
        /// opened as the detail page, followed by a success dialog.
        /// </summary>
        private async Task PopNavigationAsync(bool IsLoggedInUserCurrentUser)
        {
            if (IsLoggedInUserCurrentUser)
            {
                ResetNavigation();
                await PresentWelcomePage();
            }
            else
            {
                OpenDetailPage(typeof(UserPage), userManagementService.GetLoggedInUser());
                await DisplayDialog.Invoke("success.png", Resource.AppResource.General_Success_dialog, Resource.AppResource.UserPage_DeleteProfileSuccess_dialog, Resource.AppResource.General_OK_btn, null);
            }
        }

        /// <summary>
        /// Pushes the welcome page only when the app's main page is a BaseMasterDetailPage. Any
        /// exception while pushing is swallowed.
        /// </summary>
        private static async Task PresentWelcomePage()
        {
            try
            {
                var masterPage = Application.Current.MainPage;
                if (masterPage is BaseMasterDetailPage baseMasterPage)
                    await baseMasterPage.Navigation.PushModalAsync(new BaseNavigationPage(new WelcomePage()));
            }
            catch {
            }
        }

        private async Task<bool> ShowSecondDialogAsync(bool IsLoggedInUserCurrentUser)
        {
            // The final confirmation text depends on whether the user is deleting their own
            // profile.
            string secondDialogMessage = IsLoggedInUserCurrentUser ? Resource.AppResource.UserPage_ConfirmDeleteMyProfile_title : Resource.AppResource.UserPage_ConfirmDeleteProfile_title;

            bool response = await DisplayDialog.Invoke("", Resource.AppResource.UserPage_DeleteProfile_title, secondDialogMessage, Resource.AppResource.General_No_btn, Resource.AppResource.General_Yes_txt);

            return response;
        }

        private async Task<bool> ShowFirstDialogAsync(bool IsLoggedInUserCurrentUser)
        {
            // For a managed profile, the person's full name is appended on a new line.
            string firstDialogMessage = IsLoggedInUserCurrentUser ? string.Format(Resource.AppResource.UserPage_DeleteMyProfile_dialog, 2) : string.Format(Resource.AppResource.UserPage_DeleteProfile_dialog, 2) + Environment.NewLine + CurrentUser.FullName;

            // Shows the displayed user's picture as the dialog icon.
            bool response = await DisplayDialog.Invoke(CurrentUser.Picture, Resource.AppResource.UserPage_DeleteProfile_title, firstDialogMessage + Environment.NewLine, Resource.AppResource.General_Cancel_btn, Resource.AppResource.UserPage_DeleteProfile_button);

            return response;
        }

        public ICommand ShowConnectionWizardPageCommand { get; }

        /// <summary>
        /// Commands stay disabled until the pushed scanning page's push completes. The selected
        /// interface is cleared first, in the same way as the pairing menu entry does it.
        /// </summary>
        private async Task OnShowConnectionWizardPageCommand()
        {
            this.ChangeCommandsCanExecute(false);
            Helpers.Settings.SelectedCommunicationInterface = CommunicationInterface.NotDefined;
            await PushView((Page)new BaseNavigationPage(new ScanningPage()), new ViewTransitionArgs(true, true));
            this.ChangeCommandsCanExecute(true);
        }

        public ICommand ShowUserDetailsCommand { get; }

        private void OnShowUserDetailsCommand()
        {
            IsUserInformationShown = true;
        }

        public ICommand ProcessorSelectedCommand { get; }

        private async Task OnProcessorTapped(MedicalDevice selectedProc)
        {
            ChangeCommandsCanExecute(false);
            // Each tap creates a new BackendResourcesService over a new repository for the
            // hardware page.
            await PushView.Invoke(new HardwarePage(selectedProc, CurrentUser, new BackendResourcesService(new BackendResourcesRepository())), new ViewTransitionArgs(isAnimated: true));
            ChangeCommandsCanExecute(true);
        }

        public ICommand ManagedUserTappedCommand { get; }

        private async Task OnManagedUserTappedCommand(FinetunerUser managedUser)
        {
            ChangeCommandsCanExecute(false);
            // Tapping the displayed user's own entry pushes nothing.
            if (CurrentUser.Id != managedUser.Id)
                await PushView.Invoke(new UserPage(managedUser), new ViewTransitionArgs(false, true));
            // Commands stay disabled for 1.5 seconds after the push returns, even when nothing was
            // pushed.
            await Task.Delay(1500);
            ChangeCommandsCanExecute(true);
        }

        public bool HasManagedUsers
        {
            get => hasManagedUsers;
            set => this.SetObservableProperty(ref hasManagedUsers, value);
        }

        public bool HasManagers
        {
            get => hasManagers;
            set => this.SetObservableProperty(ref hasManagers, value);
        }

        public string NameAndSurname
        {
            get => nameAndSurname;
            set => this.SetObservableProperty(ref nameAndSurname, value);
        }

        public bool IsUserInformationShown
        {
            get => isUserInformationShown;
            set => this.SetObservableProperty(ref isUserInformationShown, value);
        }

        public bool GotBackFromMoreOptions
        {
            get => gotBackFromMoreOptions;
            set => this.SetObservableProperty(ref gotBackFromMoreOptions, value);
        }

        public bool NoDevicesAvailable
        {
            get => noDevicesAvailable;
            set => this.SetObservableProperty(ref noDevicesAvailable, value);
        }

        public bool HasPermissionToPair
        {
            get => hasPermissionToPair;
            set => this.SetObservableProperty(ref hasPermissionToPair, value);
        }

        public bool IsMoreOptionsShown
        {
            get => isMoreOptionsShown;
            set => this.SetObservableProperty(ref isMoreOptionsShown, value);
        }

        public CommunicationInterface CommunicationType
        {
            get => communicationType;
            set => this.SetObservableProperty(ref communicationType, value);
        }

        public bool CommunicationTypeVisible
        {
            get => communicationTypeVisible;
            set => this.SetObservableProperty(ref communicationTypeVisible, value);
        }

        /// <summary>
        /// Assign only non-null users, because the setter reads value.FirstName and the user's
        /// Managers and MedicalDevices.
        /// </summary>
        public FinetunerUser CurrentUser
        {
            get => currentUser;
            set
            {
                // The field is stored first so that UpdateUserInformation and
                // InitializeMoreOptions read the new user.
                SetObservableProperty(ref currentUser, value);
                var mainUser = Helpers.Settings.MainUser;

                UpdateUserInformation();

                NameAndSurname = $"{value.FirstName} {value.LastName}".Trim();
                HasManagers = CurrentUser.Managers.Any();
                // Without a main user, HasPermissionToPair keeps its previous value, which is true
                // at first.
                if (mainUser != null)
                    HasPermissionToPair = mainUser.Permissions.FirstOrDefault(permission => permission.UserId == currentUser?.Id && permission.Role == Role.Administrator) != null;

                NoDevicesAvailable = !CurrentUser.MedicalDevices.Any();

                // Every assignment rebuilds the menu, so the entries always match the latest user
                // and permissions.
                InitializeMoreOptions();
            }
        }

        /// <summary>
        /// Builds rows in a fixed order: date of birth in the current culture's long date pattern,
        /// email when it is not null, then one combined address row. An empty address is left out,
        /// and a single blank row is added when nothing else qualifies.
        /// </summary>
        private void UpdateUserInformation()
        {
            UserInformation.Clear();
            if (currentUser.DateOfBirth.HasValue)
            {
                if (currentUser.DateOfBirth != null)
                    UserInformation.Add(new UserInformationHolder
                    {
                        Title = Resource.AppResource.General_DateOfBirth_txt,
                        Subtitle = (currentUser.DateOfBirth?.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern)) ?? "",
                        AutomationId = nameof(AutomationIds.UserPageDateOfBirth)
                    });
            }

            if (currentUser.Email != null)
            {
                UserInformation.Add(new UserInformationHolder
                {
                    Title = Resource.AppResource.General_Email_txt,
                    Subtitle = currentUser.Email,
                    AutomationId = nameof(AutomationIds.UserPageEmail)
                });
            }
            var address = new UserInformationHolder
            {
                Title = Resource.AppResource.General_Address_txt,
                AutomationId = nameof(AutomationIds.UserPageAddress)
            };
            // Example with street S, postal code P, empty city and country code C: S and a
            // newline, P and a newline (because the city is empty), then C's translated name. The
            // result is three lines. With a city present, P is followed by a space and the city.
            var addStr = new System.Text.StringBuilder("");
            if (!string.IsNullOrEmpty(currentUser.Street))
            {
                addStr.Append(currentUser.Street);
                // AutomationId2 ends up as the last of street and postal code that is present, and
                // AutomationId3 as the last of city and country that is present.
                address.AutomationId2 = nameof(AutomationIds.UserPageStreet);
                addStr.Append(Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(currentUser.PostalCode))
            {
                addStr.Append(currentUser.PostalCode);
                address.AutomationId2 = nameof(AutomationIds.UserPagePostalCode);
                addStr.Append(string.IsNullOrEmpty(currentUser.City) ? Environment.NewLine : " ");
            }
            if (!string.IsNullOrEmpty(currentUser.City))
            {
                addStr.Append(currentUser.City);
                address.AutomationId3 = nameof(AutomationIds.UserPageCity);
                addStr.Append(Environment.NewLine);
            }
            if (!string.IsNullOrEmpty(currentUser.Country))
            {
                addStr.Append(countryConverterService.GetTranslatedNameFromAbbreviation(currentUser.Country));
                address.AutomationId3 = nameof(AutomationIds.UserPageCountry);
            }
            // Trim removes the trailing newline left when the country is missing. A subtitle that
            // is only whitespace is not added.
            address.Subtitle = addStr.ToString().Trim();
            if (address.Subtitle.Length > 0)
                UserInformation.Add(address);

            // The placeholder row means the bound list is never empty.
            if (UserInformation.Count == 0)
            {
                UserInformation.Add(new UserInformationHolder
                {
                    Title = "",
                    Subtitle = ""
                });
            }
        }

        /// <summary>
        /// Requires Helpers.Settings.MainUser to be set. It swaps in the cached instance whose Id
        /// matches: the main user itself, or one of its managed users, with a later match winning.
        /// Each swap re-runs the full CurrentUser setter. The guardian and managed lists are then
        /// rebuilt, and devices with no name get their commercial name.
        /// </summary>
        private void UpdateCurrentUserFromLocalCache()
        {
            var mainUser = Helpers.Settings.MainUser;
            if (mainUser.Id == currentUser.Id)
                CurrentUser = mainUser;
            if (mainUser.ManagedUsers.Any())
            {
                var list = mainUser.ManagedUsers;
                foreach (var managedUserTemp in list)
                    if (managedUserTemp.Id == currentUser.Id)
                        CurrentUser = managedUserTemp;
            }

            var culture = localize.GetCurrentCultureInfo();

            ManagedUsers.Clear();
            if (CurrentUser.ManagedUsers.Any())
            {
                // The displayed user is excluded from the list. The rest are ordered by FullName
                // using the comparer obtained from the current culture.
                foreach (var usr in CurrentUser.ManagedUsers.Where(u => !Equals(u.Id, CurrentUser.Id)).OrderBy(u => u.FullName, culture.GetStringComparerOrDefault()))
                    ManagedUsers.Add(usr);
            }

            Managers.Clear();
            if (CurrentUser.Managers.Any())
            {
                foreach (var usr in CurrentUser.Managers.Where(u => !Equals(u.Id, CurrentUser.Id)).OrderBy(u => u.FullName, culture.GetStringComparerOrDefault()))
                    Managers.Add(usr);
            }

            var userDevices = CurrentUser.MedicalDevices;
            // This writes into the device objects themselves, so the fallback name is also seen by
            // anything else holding the same cached devices.
            foreach (var device in userDevices)
            {
                if (string.IsNullOrEmpty(device.Name))
                    device.Name = device.CommercialName;
            }
        }

        /// <summary>
        /// The selector is shown only when the combined flags returned for the user's device
        /// descriptors include both BluetoothLe and WirelessRelay. In that case, the choice saved
        /// for this user is loaded into CommunicationType. Otherwise the selector is hidden and
        /// CommunicationType is left unchanged.
        /// </summary>
        private async Task UpdateSupportedCommunicationInterfaceControl()
        {
            var userDevices = CurrentUser.MedicalDevices;
            var userId = CurrentUser.Id;
            var supportedCommunicationInterface = MedicalDeviceDescriptorUtil.GetSupportedCommunicationInterface(userDevices.Select(d => d.Descriptor));
            if (supportedCommunicationInterface.HasFlag(CommunicationInterface.BluetoothLe) && supportedCommunicationInterface.HasFlag(CommunicationInterface.WirelessRelay))
            {
                CommunicationTypeVisible = true;
                CommunicationType = await communicationInterfaceConfiguration.GetAsync(userId);
            }
            else
                CommunicationTypeVisible = false;
        }
    }
}
