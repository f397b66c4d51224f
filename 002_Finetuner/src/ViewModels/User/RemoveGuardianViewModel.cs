/*
 * Shows the guardians (managers) of one managed user and lets the current user pick one and remove
 * them. The constructor fills Guardians from the user's Managers, leaving out the managed user
 * itself, and preselects the last entry. Save first checks that the removal will not leave zero
 * administrators. It then asks for confirmation and calls the REST service, and on success edits
 * the in-memory MainUser graph to match, refreshes the GuardiansPage view model on the navigation
 * stack and navigates away. All three commands share one commandsCanExecute flag, which is
 * switched off while a dialog or request is running so a second tap cannot start another
 * operation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Navigation;
using Finetuner.Views;
using Finetuner.Views.User;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;

namespace Finetuner.ViewModels.User
{
    public class RemoveGuardianViewModel : BaseViewModel
    {
        private readonly IAnalyticsService analyticsService;

        /// <summary>
        /// Fixed at construction; UpdateCurrentUser uses this id to find the same managed user
        /// again inside a fresh user object.
        /// </summary>
        private readonly long currentManagedUserId;
        private FinetunerUser currentUser;

        private SelectableGuardian selectedGuardian;
        public ObservableCollection<SelectableGuardian> Guardians { get; } = new ObservableCollection<SelectableGuardian>();

        /// <summary>
        /// Read by the CanExecute of every command; change it only through ChangeCommandsCanExecute
        /// so the bound controls are notified.
        /// </summary>
        private bool commandsCanExecute = true;

        public RemoveGuardianViewModel(FinetunerUser currentManagedUser, IAnalyticsService analyticsService)
        {
            this.analyticsService = analyticsService;
            Title = AppResource.GuardiansPage_RemoveGuardian_txt;
            currentUser = currentManagedUser;
            currentManagedUserId = currentManagedUser.Id;
            InitiateManagers();

            SaveCommand = new Command(async () => await OnSaveCommandAsync(), () => commandsCanExecute);
            CancelCommand = new Command(async () => await OnCancelCommand(), () => commandsCanExecute);
            TappedCommand = new Command<SelectableGuardian>(OnGuardianTapped, _ => commandsCanExecute);

            analyticsService.TrackEvent("RemoveGuardianPageOpened");
        }

        /// <summary>
        /// Expects every manager to hold at least one permission whose UserId is the managed user.
        /// </summary>
        private void InitiateManagers()
        {

            foreach (FinetunerUser manager in currentUser.Managers)
            {
                if (manager.Id == currentManagedUserId)
                {
                    continue;
                }


                // Prefers a non-Managed permission for this user and falls back to any permission
                // for it. For example, permissions [Managed, Administrator] yield Administrator,
                // while [Managed] alone yields Managed.
                Role role = (manager.Permissions.FirstOrDefault(permission => permission.UserId == currentManagedUserId && permission.Role != Role.Managed)
                    ?? manager.Permissions.FirstOrDefault(permission => permission.UserId == currentManagedUserId)).Role;
                Guardians.Add(new SelectableGuardian(manager, role));
            }

            // With no guardians, LastOrDefault gives null, which the setter ignores, so nothing is
            // selected.
            SelectedGuardian = Guardians?.LastOrDefault();
        }

        /// <summary>
        /// Accepts either the managed user itself or a user that lists it in ManagedUsers; if
        /// neither matches, currentUser becomes null.
        /// </summary>
        public void UpdateCurrentUser(FinetunerUser user)
        {
            currentUser = user.Id == currentManagedUserId
                ? user
                : user.ManagedUsers.FirstOrDefault(child => child.Id == currentManagedUserId);

            // Guardians is cleared first, so each call lists the managers once.
            Guardians.Clear();
            InitiateManagers();
        }

        /// <summary>
        /// A null value is ignored, so once a guardian is selected the selection can only move,
        /// never clear. The previous guardian is unmarked before the new one is marked, so at most
        /// one shows as selected.
        /// </summary>
        public SelectableGuardian SelectedGuardian
        {
            get => selectedGuardian;
            set
            {
                if (value != null)
                {
                    if (selectedGuardian != null && selectedGuardian != value)
                    {
                        selectedGuardian.IsSelected = false;
                    }

                    SetObservableProperty(ref selectedGuardian, value);
                    selectedGuardian.IsSelected = true;
                }
            }
        }

        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)SaveCommand).ChangeCanExecute();
            ((Command)CancelCommand).ChangeCanExecute();
            ((Command)TappedCommand).ChangeCanExecute();
        }


        public ICommand TappedCommand { get; }


        private void OnGuardianTapped(SelectableGuardian selectedGuy)
        {
            // The flip is overridden by the setter, which always sets IsSelected to true. Tapping
            // the selected guardian goes true, false, true and stays selected; tapping another
            // marks it and unmarks the old one.
            selectedGuy.IsSelected = !selectedGuy.IsSelected;
            SelectedGuardian = selectedGuy;
        }

        public ICommand SaveCommand { get; }

        private async Task OnSaveCommandAsync()
        {
            IsBusy = true;
            ChangeCommandsCanExecute(false);

            // Counts administrators of this managed user: a manager qualifies when its first
            // non-Managed permission for the user is Administrator.
            var adminList = new List<FinetunerUser>();
            foreach (FinetunerUser manager in currentUser.Managers)
            {
                Role? perm = manager.Permissions
                        .Where(permission => permission.UserId == currentManagedUserId)?
                        .FirstOrDefault(p => p.Role != Role.Managed)?
                        .Role;

                if (perm == Role.Administrator)
                {
                    adminList.Add(manager);
                }
            }

            // The managed user counts as its own administrator when it holds an Administrator
            // permission on its own id; it is added at most once.
            if (currentUser.Permissions.FirstOrDefault(perm => perm.UserId == currentUser.Id)?.Role ==
                Role.Administrator)
            {
                if (!adminList.Any(usr => usr.Id == currentUser.Id))
                {
                    adminList.Add(currentUser);
                }
            }

            // One administrator in total and an Administrator-role selection means the removal is
            // refused. For example, with adminList [A] and A selected, the error dialog shows and
            // the commands are re-enabled.
            if (adminList.Count == 1 && SelectedGuardian.Role == Role.Administrator)
            {
                await DisplayDialog("error.png", AppResource.General_Error_error,
                    AppResource.GuardiansPage_RemoveGuardian_MinOneGuardian_error, AppResource.General_Continue_btn);

                IsBusy = false;
                ChangeCommandsCanExecute(true);
                return;
            }

            // A true answer goes ahead with the removal; otherwise control falls through to
            // re-enable the commands.
            var answer = await DisplayDialog(null, AppResource.GuardiansPage_RemoveGuardian_txt,
                AppResource.Guardian_RemoveGuardian_dialog, AppResource.General_Cancel_btn, AppResource.General_OK_btn);

            if (answer)
            {
                async Task<object> RemoveManagerFromManagerList()
                {
                    return await RestService.Instance.RemoveManagedUser(selectedGuardian.User.Id, currentManagedUserId);
                }

                // Item1 is non-null on success; otherwise Item2 carries the title and description
                // shown in the error dialog.
                var requestHandlerResult = await RestService.Instance.TryAndHandleRemoteRequest(RemoveManagerFromManagerList);


                if (requestHandlerResult.Item1 != null)
                {
                    FinetunerUser currentManagedUser = null;

                    // Finds the same managed user inside the MainUser graph, so the edits below
                    // change what MainUserUpdate receives. Single throws unless exactly one entry
                    // matches.
                    if (currentUser.Id == MainUser.Id)
                    {
                        currentManagedUser = MainUser;
                    }
                    else
                    {
                        var userObj = MainUser.ManagedUsers.Single(usr => usr.Id == currentUser.Id);
                        var userIndex = MainUser.ManagedUsers.IndexOf(userObj);
                        currentManagedUser = MainUser.ManagedUsers[userIndex];
                    }

                    // Removes the guardian from the managed user's Managers together with the
                    // Managed-role permission that links that guardian to it.
                    var managerToRemove = currentManagedUser?.Managers.FirstOrDefault(m => m.Id == SelectedGuardian.User.Id);

                    currentManagedUser.Managers.Remove(managerToRemove);

                    var permToRemove =
                        currentManagedUser?.Permissions.FirstOrDefault(perm =>
                            perm.UserId == managerToRemove.Id && perm.Role == Role.Managed);

                    currentManagedUser.Permissions.Remove(permToRemove);

                    // When the main user removed itself as guardian, it no longer manages this
                    // user, so the user and its permission are dropped from MainUser too.
                    if (managerToRemove.Id == MainUser.Id)
                    {
                        var managedUser = MainUser.ManagedUsers.FirstOrDefault(man => man.Id == currentManagedUser.Id);

                        MainUser.ManagedUsers.Remove(managedUser);

                        var managedPermission = MainUser.Permissions.FirstOrDefault(perm => perm.UserId == currentManagedUser.Id);

                        MainUser.Permissions.Remove(managedPermission);
                    }

                    MainUserUpdate(MainUser);

                    // Refreshes the GuardiansPage already on the detail stack so it shows the
                    // reduced list; Single throws unless exactly one such page is present.
                    Page currentPage = Application.Current.MainPage;
                    if (currentPage is MasterDetailPage)
                    {
                        currentPage = ((MasterDetailPage)currentPage).Detail;
                        if (currentPage is NavigationPage navPage && navPage.Pages.Any())
                        {
                            var pageObj = navPage.Pages.Where(p => p.GetType() == typeof(GuardiansPage)).Single();
                            if (pageObj.BindingContext is GuardiansViewModel guardiansViewModel)
                            {
                                guardiansViewModel.RestoreCurrentUser(currentManagedUser);
                            }
                        }
                    }

                    analyticsService.TrackEvent("GuardianRemoved");

                    await DisplayDialog("success.png", AppResource.General_Success_dialog,
                        AppResource.Guardian_ChangedPermissions_title, AppResource.General_Continue_btn);

                    // A main user that removed itself returns to its own UserPage at the root.
                    // Otherwise two pops leave this page and the one beneath it. Commands stay
                    // disabled on this path because the page is leaving.
                    if (Settings.MainUser.Id == SelectedGuardian.User.Id)
                    {
                        OpenDetailPage(typeof(UserPage), Settings.MainUser);
                        await PopToRoot();
                    }
                    else
                    {
                        await PopView(new ViewTransitionArgs(false, true));

                        await PopView(new ViewTransitionArgs(false, true));
                    }

                    return;
                }
                else
                {
                    await DisplayDialog("error.png", requestHandlerResult.Item2.Title,
                        requestHandlerResult.Item2.Description, AppResource.General_OK_btn);
                }   
            }

            IsBusy = false;
            ChangeCommandsCanExecute(true);
        }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Asks before discarding; a true answer pops one page, anything else restores busy state
        /// and commands.
        /// </summary>
        private async Task OnCancelCommand()
        {
            ChangeCommandsCanExecute(false);
            IsBusy = true;

            var response = await DisplayDialog.Invoke("", AppResource.General_Cancel_title,
                AppResource.General_CancelLooseChanges_dialog, AppResource.General_No_btn, AppResource.General_Yes_txt);

            if (response)
            {
                await PopView(new ViewTransitionArgs(false, true));
                return;
            }

            IsBusy = false;
            ChangeCommandsCanExecute(true);
        }


        /// <summary>
        /// Pairs a manager with its role toward the managed user and a display name; the name is
        /// trimmed, so "Ann" with an empty last name shows as "Ann". The main user's entry gets the
        /// localized "me" suffix.
        /// </summary>
        public class SelectableGuardian : BaseDataObject
        {

            public SelectableGuardian(FinetunerUser user, Role role)
            {
                User = user;
                NameAndSurname = (user.FirstName + " " + user.LastName).Trim();

                if (user.Id == Settings.MainUser.Id)
                    NameAndSurname += " " + AppResource.ConnectionWizard_OwnersPage_Me_txt;

                Role = role;
            }

            public Role Role { get; set; }

            public string NameAndSurname { get; set; }

            public FinetunerUser User { get; set; }

            private bool isSelected;

            /// <summary>
            /// Raises change notification so the list can highlight the entry; SelectedGuardian and
            /// OnGuardianTapped keep it in step.
            /// </summary>
            public bool IsSelected
            {
                get => isSelected;
                set => SetObservableProperty(ref isSelected, value);
            }
        }
    }
}
