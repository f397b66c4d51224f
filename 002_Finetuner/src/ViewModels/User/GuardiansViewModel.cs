/*
 * Backs a screen that lists the guardians (managers) of one user and edits each guardian's role
 * and device permissions toward that user. Guardian rows are built from CurrentUser.Managers, and
 * GuardiansRoleTracker records each row's starting role so a save can count how many roles
 * changed. Saving runs confirm, connectivity check, at-least-one-administrator check, then one
 * remote update per changed guardian, with the main user's own row sent last, and writes each
 * accepted change back into the MainUser object graph. A single commandsCanExecute flag disables
 * the save, cancel and more-options commands while a dialog or request is running.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.MoreOptions;
using Finetuner.Services.Navigation;
using Finetuner.ViewModels.Adapters;
using Finetuner.Views.User;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.User
{
    /// <summary>
    /// View model for the guardians page; its Guardians rows hold the edited state until the save
    /// command turns them into permission requests.
    /// </summary>
    public class GuardiansViewModel : BaseViewModel
    {
        private readonly IAnalyticsService analyticsService;
        private readonly INavigation navigationService;
        private readonly IMoreOptionsService moreOptionsService;
        /// <summary>
        /// The managed user whose guardians are shown; all permission lookups in this class match
        /// on its Id.
        /// </summary>
        private FinetunerUser currentUser;
        /// <summary>
        /// Holds each guardian's role as it was when its row was built, keyed by guardian user Id,
        /// so a save can tell which roles the user changed.
        /// </summary>
        private readonly GuardiansRoleTracker guardiansRoleTracker = new GuardiansRoleTracker();
        private bool isRoleShown = true;
        private bool isUserInformationShown;
        private bool gotBackFromMoreOptions = false;
        private bool noDevicesAvailable = false;
        /// <summary>
        /// Shared gate read by the CanExecute delegate of all three commands; change it only
        /// through ChangeCommandsCanExecute so bound controls are told to re-query.
        /// </summary>
        private bool commandsCanExecute = true;

        /// <summary>
        /// Assigns the user straight to the field rather than through CurrentUser, so the setter's
        /// UpdateGuardians does not run before the Guardians collection is filled here.
        /// </summary>
        public GuardiansViewModel(FinetunerUser currentUserToDisplay, IAnalyticsService analyticsService, INavigation navigationService, IMoreOptionsService moreOptionsService)
        {
            this.analyticsService = analyticsService;
            this.navigationService = navigationService;
            this.moreOptionsService = moreOptionsService;

            Title = AppResource.General_Guardians_txt;

            Guardians = new ObservableCollection<Guardian>();

            currentUser = currentUserToDisplay;
            // Trim removes the space left when one name part is empty, so a blank last name gives
            // just the first name.
            NameAndSurname = (currentUserToDisplay.FirstName + " " + currentUserToDisplay.LastName).Trim();

            // Each command runs its async handler and can run only while commandsCanExecute is
            // true.
            OpenMoreOptionsCommand = new Command(async () => await OnOpenMoreOptionsCommand(), () => commandsCanExecute);
            SaveCommand = new Command(async () => await OnSaveCommandAsync(), () => commandsCanExecute);
            CancelCommand = new Command(async () => await OnCancelCommand(), () => commandsCanExecute);

            // Fills Guardians and the role tracker from the constructor's user.
            InitiateGuardians();

            analyticsService.TrackEvent("GuardiansPageOpened");
        }

        /// <summary>
        /// Rebuilds the guardian rows on each load, so any edits not saved are discarded and the
        /// tracker baseline starts from the current roles.
        /// </summary>
        public override async Task LoadAsync(object parameter = null)
        {
            IsBusy = true;

            await base.LoadAsync(parameter);

            InitiateGuardians();

            // With no guardians left there is nothing to edit, so the page is popped; IsBusy is
            // not reset on this path because the view is leaving.
            if (Guardians.Count == 0)
            {
                await PopView(new ViewTransitionArgs(false, true));
                return;
            }

            IsBusy = false;
        }

        /// <summary>
        /// Full rebuild: both the rows and the tracker are cleared first, so a guardian removed
        /// from Managers does not keep a stale row or tracker entry.
        /// </summary>
        private void InitiateGuardians()
        {
            Guardians.Clear();
            guardiansRoleTracker.ClearGuardiansRoles();

            foreach (var guardianUser in CurrentUser.Managers)
            {
                var guardian = new Guardian(guardianUser, CurrentUser);
                Guardians.Add(guardian);
                // RealRole is the role read from the stored permission, not the edited one, which
                // makes it the baseline for DidGuardianRoleChange.
                guardiansRoleTracker.AddGuardianRole(guardianUser.Id, guardian.RealRole);
            }
        }

        /// <summary>
        /// Merges CurrentUser.Managers into the existing rows instead of rebuilding them: rows
        /// whose user Id still exists are refreshed in place, new managers get new rows, and rows
        /// whose user is gone are removed. Existing rows keep their tracker entry and RealRole from
        /// when they were first built.
        /// </summary>
        private void UpdateGuardians()
        {
            foreach (var guardianUser in CurrentUser.Managers)
            {
                // Rows are matched by user Id, since the FinetunerUser objects may be new
                // instances after a reload.
                var oldGuardian = Guardians.FirstOrDefault(guard => guard.User.Id == guardianUser.Id);
                if (oldGuardian != null)
                {
                    // A manager without a non-Managed permission over the current user is shown
                    // as an observer, as in the Guardian constructor.
                    var permission = guardianUser.Permissions.Where(perm => perm.UserId == currentUser.Id).FirstOrDefault(perm => perm.Role != Role.Managed);

                    // Exactly one of the three role flags ends up true here, because a null
                    // permission falls into the observer case.
                    oldGuardian.IsAdmin = permission?.Role == Role.Administrator;
                    oldGuardian.IsController = permission?.Role == Role.Controller;
                    oldGuardian.IsObserver = permission == null || permission.Role == Role.Observer;

                    // Capability flags are read only for administrators and controllers; for an
                    // observer they keep their previous values.
                    if (!oldGuardian.IsObserver)
                    {
                        oldGuardian.CanControlVolume = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME);
                        oldGuardian.CanControlSensitivity = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY);
                        oldGuardian.CanControlInput = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT);
                        oldGuardian.CanControlProgram = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM);
                        oldGuardian.CanControlMicMonitorMode = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE);
                        oldGuardian.CanUseAudioStreaming = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING);
                    }
                }
                else
                {
                    // A manager with no row yet gets one built the same way as in
                    // InitiateGuardians, with its role recorded in the tracker.
                    var guardian = new Guardian(guardianUser, CurrentUser);
                    Guardians.Add(guardian);
                    guardiansRoleTracker.AddGuardianRole(guardianUser.Id, guardian.RealRole);
                }
            }

            /// Remove oldGuardian who is not present in guardianUser
            foreach (var guardian in Guardians.ToList())
            {
                // The loop walks a ToList copy, so removing rows from Guardians during the pass
                // does not disturb the enumeration.
                var user = CurrentUser.Managers.FirstOrDefault(g => g.Id == guardian.User.Id);

                if (user == null)
                {
                    Guardians.Remove(guardian);
                    guardiansRoleTracker.RemoveGuardianRole(guardian.User.Id);
                }

            }
        }

        public bool IsRoleShown
        {
            get => isRoleShown;
            set => SetObservableProperty(ref isRoleShown, value);
        }

        /// <summary>
        /// Setting this property also refreshes NameAndSurname and merges the new user's managers
        /// into the existing rows through UpdateGuardians.
        /// </summary>
        public FinetunerUser CurrentUser
        {
            get => currentUser;
            set
            {
                SetObservableProperty(ref currentUser, value);
                NameAndSurname = (currentUser.FirstName + " " + currentUser.LastName).Trim();
                // Runs after the field is replaced, so UpdateGuardians reads the new user's
                // Managers and Permissions.
                UpdateGuardians();
            }
        }

        public String NameAndSurname { get; set; }

        public bool IsUserInformationShown
        {
            get => isUserInformationShown;
            set => SetObservableProperty(ref isUserInformationShown, value);
        }

        public bool GotBackFromMoreOptions
        {
            get => gotBackFromMoreOptions;
            set => SetObservableProperty(ref gotBackFromMoreOptions, value);
        }

        public bool NoDevicesAvailable
        {
            get => noDevicesAvailable;
            set => SetObservableProperty(ref noDevicesAvailable, value);
        }

        /// <summary>
        /// Contains the guardians of the current user.
        /// </summary>
        public ObservableCollection<Guardian> Guardians { get; }

        /// <summary>
        /// Stores the flag and calls ChangeCanExecute on each command so bound buttons are enabled
        /// or disabled at once; the casts rely on all three properties being created as Command in
        /// the constructor.
        /// </summary>
        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)OpenMoreOptionsCommand).ChangeCanExecute();
            ((Command)SaveCommand).ChangeCanExecute();
            ((Command)CancelCommand).ChangeCanExecute();
        }

        public ICommand OpenMoreOptionsCommand { get; }

        /// <summary>
        /// Shows a more-options menu with a single entry that opens the remove-guardian page for
        /// the current user.
        /// </summary>
        private async Task OnOpenMoreOptionsCommand()
        {
            // Ignored while the view is loading or saving.
            if (IsBusy)
                return;

            // Commands are disabled for as long as the menu is open, so a second tap cannot open
            // another menu or start a save.
            ChangeCommandsCanExecute(false);

            var moreOptionsEntries = new[]
            {
                new MoreOptionsEntry(AppResource.GuardiansPage_RemoveGuardian_txt, "OpenRemoveGuardianPageButton",
                    async () =>
                    {
                        // The page gets the current CurrentUser when the entry is chosen, not when
                        // the menu is built.
                        await navigationService.PushAsync(new RemoveGuardianPage(CurrentUser), true);
                    })
            };

            await moreOptionsService.ShowMoreOptions(moreOptionsEntries);

            // Re-enabled once ShowMoreOptions completes, whichever entry was taken.
            ChangeCommandsCanExecute(true);
        }

        public ICommand SaveCommand { get; }

        /// <summary>
        /// Save flow: disable commands, confirm, check connectivity, count administrators and
        /// changed roles, then send one request per guardian whose role or codes changed. It stops
        /// at the first failed request. On success it pops the view and leaves IsBusy and the
        /// commands as they are; on failure or any early exit it re-enables them.
        /// </summary>
        private async Task OnSaveCommandAsync()
        {
            ChangeCommandsCanExecute(false);

            // The handler carries on only when the dialog returns true; a false result re-enables
            // the commands and leaves.
            var choice = await DisplayDialog(null, AppResource.GuardiansPage_EditPermissions_txt, AppResource.Guardian_ChangePermission_txt, AppResource.General_Cancel_btn, AppResource.General_OK_btn);

            if (!choice)
            {
                ChangeCommandsCanExecute(true);
                return;
            }

            IsBusy = true;

            // IsBusy was set just above, so the no-connection path must clear it and re-enable the
            // commands itself.
            if (!await RestService.Instance.IsConnected())
            {
                await DisplayDialog("error.png", AppResource.General_NoInternet_error, AppResource.General_ConnectInternet_error, AppResource.General_OK_btn);
                ChangeCommandsCanExecute(true);
                IsBusy = false;
                return;
            }

            // Administrators as they would be after the save; when the managed user is the main
            // user, it is counted as one.
            var administrators = new System.Collections.Generic.List<FinetunerUser>();

            if (currentUser.Id == MainUser.Id)
                administrators.Add(currentUser);

            var numberOfRolesChanged = 0;

            foreach (var guardian in Guardians)
            {
                // Role picked from the edited flags in priority order: administrator, then
                // controller, otherwise observer.
                var updatedRole = (Role)(guardian.IsAdmin ? Role.Administrator : guardian.IsController ? Role.Controller : Role.Observer);

                if (updatedRole == Role.Administrator)
                    administrators.Add(guardian.User);

                // Counts only guardians whose edited role differs from the role the tracker
                // recorded; the count is used only for the analytics event.
                if (guardiansRoleTracker.DidGuardianRoleChange(guardian.User.Id, updatedRole))
                    numberOfRolesChanged++;
            }

            // With no administrator left, the save is refused before any request is sent, so
            // nothing is changed on the server or locally.
            if (administrators.Count() == 0)
            {
                /// In this scenario no guardian will lose their admin power but the main user is giving up his admin privileges
                /// Tnis app always needs at least 1 administrator, so if that would happen you would want to promote at least one guardian as admin
                await DisplayDialog("error.png", AppResource.General_Error_error, AppResource.GuardiansPage_RemoveGuardian_MinOneGuardian_error, AppResource.General_Continue_btn);
                ChangeCommandsCanExecute(true);
                IsBusy = false;
                return;
            }

            // updateMainUser and the two main-user lists hold the main user's own change so it can
            // be sent after every other guardian.
            var success = true;
            bool updateMainUser = false;
            var updatedMainUserPermissions = new System.Collections.Generic.List<PermissionStatus>();
            var permissionMainUserCodes = new System.Collections.Generic.List<PermissionCode>();

            /// For manager
            foreach (var guardian in Guardians)
            {
                // The guardian's permission over the current user, skipping Managed entries; a
                // guardian without one is shown as an observer and skipped below.
                var permission = guardian.User.Permissions.Where(perm => perm.UserId == currentUser.Id).FirstOrDefault(p => p.Role != Role.Managed);
                var previousRole = permission?.Role;

                // updatedPermissions is the list of grant and revoke statuses sent to the server;
                // permissionCodes is the local copy of codes that is written back once the server
                // accepts.
                var updatedPermissions = new System.Collections.Generic.List<PermissionStatus>();
                // The codes are copied before permission is checked for null; a guardian with no
                // matching permission starts from an empty list and is not sent.
                var permissionCodes = new System.Collections.Generic.List<PermissionCode>(permission?.PermissionCodes ?? Enumerable.Empty<PermissionCode>());
                var permissionCodesChanged = false;

                // With no permission, permissionCodesChanged stays false, so no request is made
                // for that guardian.
                if (permission != null)
                {
                    // The role on the guardian's permission object is set here, before any request
                    // is sent.
                    permission.Role = (Role)(guardian.IsAdmin ? Role.Administrator : guardian.IsController ? Role.Controller : Role.Observer);

                    // A role change alone marks the guardian for sending, even when the resulting
                    // codes match the old ones.
                    if (previousRole != permission.Role)
                    {
                        permissionCodesChanged = true;
                    }

                    // An observer has all nine codes revoked and removed from the local list,
                    // whatever the capability checkboxes show.
                    if (permission.Role == Role.Observer)
                    {
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION, UserPermissionStatus.REVOKED));

                        // Each removal marks a change only if the code was present, so an observer
                        // that already had none of these codes is not sent again unless its role
                        // changed.
                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING);
                            permissionCodesChanged = true;
                        }
                    }
                    else
                    {
                        // For administrators and controllers, each of the six device capabilities
                        // is sent as granted or revoked from its checkbox, and the local list is
                        // made to match. Example: a controller with VOLUME and SHARE_CONNECTION,
                        // only volume ticked and role unchanged, yields nine statuses (VOLUME
                        // granted, five revoked, then the controller block), but the code list
                        // stays VOLUME and SHARE_CONNECTION, so nothing is sent.
                        if (!guardian.CanControlVolume)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME, UserPermissionStatus.REVOKED));

                            if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME))
                            {
                                permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME);
                                permissionCodesChanged = true;
                            }
                        }
                        else if (guardian.CanControlVolume)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME, UserPermissionStatus.GRANTED));

                            if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME))
                            {
                                permissionCodes.Add(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME);
                                permissionCodesChanged = true;
                            }
                        }

                        if (!guardian.CanControlSensitivity)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY, UserPermissionStatus.REVOKED));

                            if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY))
                            {
                                permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY);
                                permissionCodesChanged = true;
                            }
                        }
                        else if (guardian.CanControlSensitivity)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY, UserPermissionStatus.GRANTED));

                            if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY))
                            {
                                permissionCodes.Add(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY);
                                permissionCodesChanged = true;
                            }
                        }

                        if (!guardian.CanControlInput)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT, UserPermissionStatus.REVOKED));

                            if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT))
                            {
                                permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT);
                                permissionCodesChanged = true;
                            }
                        }
                        else if (guardian.CanControlInput)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT, UserPermissionStatus.GRANTED));

                            if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT))
                            {
                                permissionCodes.Add(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT);
                                permissionCodesChanged = true;
                            }
                        }

                        if (!guardian.CanControlProgram)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM, UserPermissionStatus.REVOKED));

                            if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM))
                            {
                                permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM);
                                permissionCodesChanged = true;
                            }
                        }
                        else if (guardian.CanControlProgram)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM, UserPermissionStatus.GRANTED));

                            if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM))
                            {
                                permissionCodes.Add(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM);
                                permissionCodesChanged = true;
                            }
                        }

                        if (!guardian.CanControlMicMonitorMode)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE, UserPermissionStatus.REVOKED));

                            if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE))
                            {
                                permissionCodes.Remove(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE);
                                permissionCodesChanged = true;
                            }
                        }
                        else if (guardian.CanControlMicMonitorMode)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE, UserPermissionStatus.GRANTED));

                            if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE))
                            {
                                permissionCodes.Add(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE);
                                permissionCodesChanged = true;
                            }
                        }

                        if (!guardian.CanUseAudioStreaming)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING, UserPermissionStatus.REVOKED));

                            if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING))
                            {
                                permissionCodes.Remove(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING);
                                permissionCodesChanged = true;
                            }
                        }
                        else if (guardian.CanUseAudioStreaming)
                        {
                            updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING, UserPermissionStatus.GRANTED));

                            if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING))
                            {
                                permissionCodes.Add(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING);
                                permissionCodesChanged = true;
                            }
                        }
                    }

                    // Controllers cannot manage guardians but can share the connection; this block
                    // runs after the capability block and adds three more statuses.
                    if (permission.Role == Role.Controller)
                    {
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE, UserPermissionStatus.REVOKED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION, UserPermissionStatus.GRANTED));

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE);
                            permissionCodesChanged = true;
                        }

                        if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION))
                        {
                            permissionCodes.Add(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION);
                            permissionCodesChanged = true;
                        }
                    }

                    // Administrators get the two guardian-managing codes and lose connection
                    // sharing. Example: a controller with VOLUME and SHARE_CONNECTION raised to
                    // administrator ends with VOLUME plus both managing codes, and the role change
                    // alone marks it for sending.
                    if (permission.Role == Role.Administrator)
                    {
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING, UserPermissionStatus.GRANTED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE, UserPermissionStatus.GRANTED));
                        updatedPermissions.Add(new PermissionStatus(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION, UserPermissionStatus.REVOKED));

                        if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING))
                        {
                            permissionCodes.Add(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING);
                            permissionCodesChanged = true;
                        }

                        if (!permissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE))
                        {
                            permissionCodes.Add(PermissionCode.PERMISSION_CAN_USE_GUARDIANS_MANAGING_PERMISSION_CHANGE);
                            permissionCodesChanged = true;
                        }

                        if (permissionCodes.Contains(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION))
                        {
                            permissionCodes.Remove(PermissionCode.PERMISSION_CAN_SHARE_CONNECTION);
                            permissionCodesChanged = true;

                        }

                    }
                }

                // Only guardians with a role change or a changed code list produce a request.
                if (permissionCodesChanged)
                {
                    var isManagerMainUser = guardian.User.Id == MainUser.Id;

                    // The main user's own row is stored rather than sent, so it goes out after
                    // every other guardian has been updated.
                    if (isManagerMainUser)
                    {
                        updateMainUser = true;
                        updatedMainUserPermissions = updatedPermissions;
                        permissionMainUserCodes = permissionCodes;

                        continue;
                    }

                    else if (!await UpdatePermissionsRemotelyAndLocally(guardian.User.Id, updatedPermissions, permissionCodes))
                    {
                        // The first failed request stops the loop, so later guardians are not sent
                        // and the main user's stored change is skipped too; requests already
                        // accepted stay applied.
                        success = false;
                        break;
                    }
                }

            }

            /// For main user
            if (success && updateMainUser)
            {
                // The row is looked up again by MainUser's Id, which is where the stored lists
                // came from.
                var guardian = Guardians.FirstOrDefault(g => g.User.Id == MainUser.Id);

                if (!await UpdatePermissionsRemotelyAndLocally(guardian.User.Id, updatedMainUserPermissions, permissionMainUserCodes))
                    success = false;

            }

            if (success)
            {
                // The analytics event is sent only when at least one role, not just the device
                // codes, changed.
                if (numberOfRolesChanged > 0)
                {
                    analyticsService.TrackEvent("GuardianRoleChanged",
                        new System.Collections.Generic.Dictionary<string, string> { { "NumberOfRolesChanged", $"{numberOfRolesChanged}" } });
                }

                await DisplayDialog("success.png", AppResource.General_Success_dialog, AppResource.Guardian_ChangedPermissions_title, AppResource.General_Continue_btn);
                // The view closes after the success dialog; IsBusy and the commands are left as
                // they are because the page is leaving.
                await PopView(new ViewTransitionArgs(false, true));
                return;
            }

            // Reached only when a request failed; the error dialog was already shown by
            // UpdatePermissionsRemotelyAndLocally.
            IsBusy = false;
            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// Sends one guardian's permission statuses for CurrentUser, acting as Settings.MainUser,
        /// and returns true if the server accepted them. On success it finds the matching
        /// permission in the MainUser graph, sets its codes and derives its role with
        /// FinetunerUser.PermissionsToRole, then passes MainUser to MainUserUpdate. On failure it
        /// shows the returned error and returns false.
        /// </summary>
        private async Task<bool> UpdatePermissionsRemotelyAndLocally(long guardianId, System.Collections.Generic.List<PermissionStatus> updatedPermissions, System.Collections.Generic.List<PermissionCode> permissionCodes)
        {
            // TryAndHandleRemoteRequest returns a pair: a result in Item1 on success, or null with
            // error details in Item2.
            var updateUserPermissionsResult = await RestService.Instance.TryAndHandleRemoteRequest
                (async () => (object)await RestService.Instance.UpdateUserPermissions(guardianId, Settings.MainUser.Id, CurrentUser.Id, updatedPermissions));

            if (updateUserPermissionsResult.Item1 != null)
            {
                FinetunerUser currentManagedUser;

                /// When I am admin I can change CurrentUser == Main user permissions too
                if (CurrentUser.Id == MainUser.Id)
                {
                    // When the page edits the main user's own guardians, the permissions to update
                    // hang directly off MainUser.
                    currentManagedUser = MainUser;
                }
                else
                {
                    // Otherwise the managed user is taken from MainUser.ManagedUsers; Single
                    // throws if there is not exactly one entry with that Id.
                    var managedUserToUpdate = MainUser.ManagedUsers.Single(usr => usr.Id == CurrentUser.Id);
                    var index = MainUser.ManagedUsers.IndexOf(managedUserToUpdate);
                    currentManagedUser = MainUser.ManagedUsers[index];
                }

                /// This need to be here because some admin user could change permissions to other users.
                var managerWithPermissionsToUpdate = currentManagedUser.Managers.Single(manager => manager.Id == guardianId);
                // The manager is resolved inside the MainUser graph by Id, so the write goes into
                // the stored objects rather than into the rows' User instances.
                var i = currentManagedUser.Managers.IndexOf(managerWithPermissionsToUpdate);
                // Single requires exactly one non-Managed permission of this manager for the
                // current user.
                var guardianPermissionToChange = currentManagedUser.Managers[i].Permissions.Where(perm => perm.UserId == currentUser.Id).Single(perm => perm.Role != Role.Managed);

                // The same list instance built in the save loop becomes the stored
                // PermissionCodes.
                guardianPermissionToChange.PermissionCodes = permissionCodes;
                // The stored role is derived from the codes just written, not taken from the
                // edited flags.
                guardianPermissionToChange.Role = FinetunerUser.PermissionsToRole(permissionCodes);

                MainUserUpdate(MainUser);

                /// When I am administrator and updating myself permissions for managing the same manager list of user that I manage (but this manager can not change my permissions)
                if (guardianId == Settings.MainUser.Id)
                {
                    // When the updated guardian is the main user itself, its own permission toward
                    // the current user is rewritten the same way and saved again.
                    var permissions = MainUser.Permissions.Where(p => p.UserId == currentUser.Id).FirstOrDefault(p => p.Role != Role.Managed);

                    permissions.PermissionCodes = permissionCodes;
                    permissions.Role = FinetunerUser.PermissionsToRole(permissionCodes);

                    MainUserUpdate(MainUser);
                }

                return true;
            }
            else
            {
                // Item2 supplies the dialog's title and description; the caller then stops its
                // save loop.
                await DisplayDialog("error.png", updateUserPermissionsResult.Item2.Title, updateUserPermissionsResult.Item2.Description, AppResource.General_OK_btn);
                return false;
            }
        }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Asks before discarding edits; a true answer pops the view, and the commands are
        /// re-enabled on both paths.
        /// </summary>
        private async Task OnCancelCommand()
        {
            ChangeCommandsCanExecute(false);

            var response = await DisplayDialog(null, AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog, AppResource.General_No_btn, AppResource.General_Yes_txt);

            if (response)
            {
                await PopView(new ViewTransitionArgs(false, true));
            }

            // Runs after the pop as well as after a "no".
            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// Replaces the displayed user and resets every row and the role tracker from that user's
        /// managers, so later saves compare against its current roles.
        /// </summary>
        public void RestoreCurrentUser(FinetunerUser currentUser)
        {
            // The CurrentUser setter already merges the rows; the clear and rebuild below then
            // replaces them, and resets the tracker too.
            CurrentUser = currentUser;
            Guardians.Clear();
            guardiansRoleTracker.ClearGuardiansRoles();

            foreach (var guardianUser in currentUser.Managers)
            {
                var guardian = new Guardian(guardianUser, CurrentUser);
                Guardians.Add(guardian);
                guardiansRoleTracker.AddGuardianRole(guardianUser.Id, guardian.RealRole);
            }
        }

        /// <summary>
        /// One editable row: a guardian's name, the role read from storage (RealRole), the selected
        /// role as three exclusive flags, and six device-capability flags. Selecting a role through
        /// its command keeps the three flags exclusive.
        /// </summary>
        public class Guardian : BaseDataObject
        {
            private bool isAdmin;
            private bool isController;
            private bool isObserver;
            private bool volumeControl;
            private bool sensitivityControl;
            private bool inputControl;
            private bool programControl;
            private bool canControlMicMonitorMode;
            private bool canUseAudioStreaming;

            /// <summary>
            /// Reads the guardian's permission over currentUser, skipping Managed entries, and
            /// starts the row from it.
            /// </summary>
            public Guardian(FinetunerUser user, FinetunerUser currentUser)
            {
                User = user;
                NameAndSurname = (user.FirstName + " " + user.LastName).Trim();

                var permission = user.Permissions.Where(perm => perm.UserId == currentUser.Id).FirstOrDefault(perm => perm.Role != Role.Managed);
                // A guardian without a matching permission is treated as an observer.
                RealRole = permission?.Role ?? Role.Observer;

                // At most one role flag is set, matching RealRole; the others stay at their
                // default false.
                if (RealRole == Role.Administrator)
                {
                    IsAdmin = true;
                }
                else if (RealRole == Role.Controller)
                {
                    IsController = true;
                }
                else if (RealRole == Role.Observer)
                {
                    IsObserver = true;
                }

                // Capability flags are loaded only for administrators and controllers; observers
                // start with all six off.
                if ((IsController || isAdmin) && permission != null)
                {
                    CanControlVolume = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_VOLUME);
                    CanControlSensitivity = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_SENSITIVITY);
                    CanControlInput = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_INPUT);
                    CanControlProgram = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_BABY_UNIT_PROGRAM);
                    CanControlMicMonitorMode = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_CONTROL_MIC_MONITOR_MODE);
                    CanUseAudioStreaming = permission.PermissionCodes.Contains(PermissionCode.PERMISSION_CAN_USE_AUDIO_STREAMING);
                }

                SelectIsAdminCommand = new Command(OnSelectIsAdminCommand);
                SelectIsControllerCommand = new Command(OnSelectIsControllerCommand);
                SelectIsObserverCommand = new Command(OnSelectIsObserverCommand);
            }

            public String NameAndSurname { get; set; }

            public FinetunerUser User { get; set; }

            /// <summary>
            /// Role as stored when the row was built; the select commands use it to decide whether
            /// to pre-tick capabilities.
            /// </summary>
            public Role RealRole { get; private set; }

            public bool IsAdmin
            {
                get => isAdmin;
                set => SetObservableProperty(ref isAdmin, value);
            }

            public ICommand SelectIsAdminCommand { get; }

            /// <summary>
            /// Makes this guardian an administrator and clears the other two role flags; choosing
            /// the role already selected does nothing.
            /// </summary>
            private void OnSelectIsAdminCommand()
            {
                if (IsAdmin)
                    return;

                IsAdmin = true;
                IsController = false;
                IsObserver = false;

                if (IsAdmin)
                {
                    // All six capabilities are ticked only when none is ticked and the guardian
                    // was not stored as an administrator; for example, an observer raised to
                    // administrator starts with all six on, while a stored administrator with none
                    // ticked stays that way.
                    if (!CanControlVolume && !CanControlSensitivity && !CanControlInput && !CanControlProgram && !CanControlMicMonitorMode && !CanUseAudioStreaming && RealRole != Role.Administrator)
                    {
                        CanControlVolume = true;
                        CanControlSensitivity = true;
                        CanControlInput = true;
                        CanControlProgram = true;
                        CanControlMicMonitorMode = true;
                        CanUseAudioStreaming = true;
                    }
                }
            }

            public bool IsController
            {
                get => isController;
                set => SetObservableProperty(ref isController, value);
            }

            public ICommand SelectIsControllerCommand { get; }

            /// <summary>
            /// Same rule as the administrator command, with RealRole compared to Controller.
            /// </summary>
            private void OnSelectIsControllerCommand()
            {
                /// If you toggle but toggle is what it was then just return
                if (IsController)
                    return;

                /// If you toggle set toggle and unset other
                IsController = true;
                // The other role flags are cleared so exactly one stays selected.
                IsObserver = false;
                IsAdmin = false;

                if (IsController)
                {
                    // Pre-ticks all six capabilities only if none is ticked and the stored role
                    // was not controller.
                    if (!CanControlVolume && !CanControlSensitivity && !CanControlInput && !CanControlProgram && !CanControlMicMonitorMode && !CanUseAudioStreaming && RealRole != Role.Controller)
                    {
                        CanControlVolume = true;
                        CanControlSensitivity = true;
                        CanControlInput = true;
                        CanControlProgram = true;
                        CanControlMicMonitorMode = true;
                        CanUseAudioStreaming = true;
                    }
                }
            }

            public bool IsObserver
            {
                get => isObserver;
                set => SetObservableProperty(ref isObserver, value);
            }

            public ICommand SelectIsObserverCommand { get; }

            /// <summary>
            /// Selecting observer leaves the capability flags as they are; a save revokes all of
            /// them for observers, and switching back to another role before saving shows the
            /// earlier ticks again.
            /// </summary>
            private void OnSelectIsObserverCommand()
            {
                if (IsObserver)
                    return;

                IsObserver = true;
                IsAdmin = false;
                IsController = false;
            }

            /// <summary>
            /// Each capability flag maps to one permission code when saving as administrator or
            /// controller: ticked sends a grant and adds the code, unticked sends a revoke and
            /// removes it.
            /// </summary>
            public bool CanControlVolume
            {
                get => volumeControl;
                set => SetObservableProperty(ref volumeControl, value);
            }

            public bool CanControlSensitivity
            {
                get => sensitivityControl;
                set => SetObservableProperty(ref sensitivityControl, value);
            }

            public bool CanControlInput
            {
                get => inputControl;
                set => SetObservableProperty(ref inputControl, value);
            }

            public bool CanControlProgram
            {
                get => programControl;
                set => SetObservableProperty(ref programControl, value);
            }

            public bool CanControlMicMonitorMode
            {
                get => canControlMicMonitorMode;
                set => SetObservableProperty(ref canControlMicMonitorMode, value);
            }

            public bool CanUseAudioStreaming
            {
                get => canUseAudioStreaming;
                set => SetObservableProperty(ref canUseAudioStreaming, value);
            }
        }

    }

}
