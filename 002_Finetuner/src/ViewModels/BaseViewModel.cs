/*
 * Base view model that shared pages bind to. It covers busy and title state, the logged-in user,
 * and navigation and dialogs inside the app's master-detail shell. Whoever creates the view model
 * must assign the PushView, PopView, PopToRoot, DisplayDialog and DisplayRadioButtonsDialog
 * delegates, because the navigation and notification methods call them without checking. The
 * MainUser setter spreads a new user to the drawer menu, to open user pages and to Settings. The
 * routing and guardian-notification handlers read the current user from Settings.MainUser.
 * Services come from App.DemoServices in demo mode and from App.Services otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Finetuner.Extensions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Authentication;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Navigation;
using Finetuner.Services.Policies;
using Finetuner.Services.UserService;
using Finetuner.Views;
using Finetuner.Views.Base;
using Finetuner.Views.Dialogs;
using Finetuner.Views.Remote_Control;
using Finetuner.Views.Remote_Control.MedicalDevicesDetail;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Dialogs;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Asgard.Backend.Models.DTO;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Policy = Welsarex.Asgard.Backend.Models.DTO.Policy;
using Dialog = Finetuner.Views.Dialogs.Dialog;

namespace Finetuner.ViewModels
{
    public class BaseViewModel : BaseDataObject
    {
        #region Private members

        bool isBusy = false;
        string title = string.Empty;
        /// <summary>
        /// Starts from the user stored in Settings so each new view model sees the last logged-in
        /// user, or from an empty user when none is stored yet.
        /// </summary>
        FinetunerUser user = Helpers.Settings.MainUser ?? new FinetunerUser();
        #endregion

        #region Public members

        /// <summary>
        /// Public field with no change notification, so bindings to it are not refreshed when it is
        /// reassigned.
        /// </summary>
        public Dialog CurrentDialog;

        #region Properties

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        public BaseViewModel Parent { get; set; }

        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns false and raises nothing when the value equals the current one under the default
        /// comparer. Otherwise it stores the value, runs onChanged before PropertyChanged fires,
        /// and returns true. CallerMemberName fills propertyName with the calling property's name,
        /// as in IsBusy and Title.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName]string propertyName = "",
            Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Hook for subclasses to load data when their page appears; the base version finishes at
        /// once.
        /// </summary>
        public virtual Task LoadAsync(object parameter = null)
        {
            return Task.CompletedTask;
        }

        public virtual Task UnloadAsync(object parameter = null)
        {
            return Task.CompletedTask;
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// The setter ignores null and sends every other value through MainUserUpdate, so assigning
        /// here also updates the menu, open user pages and the cache.
        /// </summary>
        public FinetunerUser MainUser
        {
            get => user;
            set => MainUserUpdate(value);
        }

        /// <summary>
        /// The menu and view models are updated before the field changes, because
        /// UpdateUserInViewModels needs the old user to find which page still shows it. The new
        /// user is written to Settings only after the property notification has fired.
        /// </summary>
        public void MainUserUpdate(FinetunerUser newValue)
        {
            if (newValue == null) return;

            UpdateUserInMenu(user, newValue);
            UpdateUserInViewModels(user, newValue);
            SetObservableProperty(ref user, newValue);
            StoreUserInCache(user);
        }

        /// <summary>
        /// Does nothing unless the app's main page is a MasterDetailPage whose drawer is bound to a
        /// DrawerViewModel.
        /// </summary>
        void UpdateUserInMenu(FinetunerUser oldValue, FinetunerUser newValue)
        {
            if (Application.Current != null)
            {
                if (Application.Current.MainPage is MasterDetailPage masterDetailsPage)
                {
                    if (masterDetailsPage.Master.BindingContext is DrawerViewModel viewModel)
                    {
                        // Single throws if the drawer has no UserPage item or has more than one,
                        // so the menu must hold exactly one.
                        var userMenuItem =
                            viewModel.MenuItems.Single(menuItem => menuItem.TargetPageType == typeof(UserPage));
                        // Trimming removes the stray space when a name part is empty, for example
                        // first "A" and empty last name gives "A" rather than "A ".
                        userMenuItem.Title = (newValue.FirstName + " " + newValue.LastName).Trim();
                        userMenuItem.Icon = "";
                        // An empty or null picture path falls back to the bundled generic user
                        // icon.
                        userMenuItem.Icon = string.IsNullOrEmpty(newValue.Picture)
                            ? "iconUser.png"
                            : newValue.Picture;
                        // The user is stored as the menu item's parameters, which is the object
                        // handed to that item's page.
                        userMenuItem.Parameters = newValue;
                    }
                }
            }
        }

        /// <summary>
        /// Only UserPage instances on the detail navigation stack are checked. A page switches to
        /// the new user only if it currently shows a user equal to oldValue, so pages showing other
        /// users are left alone.
        /// </summary>
        public void UpdateUserInViewModels(FinetunerUser oldValue, FinetunerUser newValue)
        {
            if (Application.Current != null)
            {
                if (Application.Current.MainPage is MasterDetailPage masterDetailsPage)
                {
                    if (masterDetailsPage.Detail is NavigationPage navPage)
                    {
                        if (navPage.Pages.Any())
                        {
                            var p = navPage.Pages.Where(page => page.GetType() == typeof(UserPage));
                            foreach (Page item in p)
                            {
                                if (item.BindingContext is User.UserViewModel user)
                                {
                                    if (user.CurrentUser.Equals(oldValue))
                                    {
                                        user.CurrentUser = newValue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepts any object but writes to Settings only when it is a FinetunerUser; every other
        /// value, including null, is ignored.
        /// </summary>
        public void StoreUserInCache(object obj)
        {
            if (obj is FinetunerUser user)
            {
                Settings.MainUser = user;
            }
        }

        /// <summary>
        /// Closes the drawer, clears any parameters left on the remote-control menu item and
        /// returns the detail area to a root state. Nothing happens if the main page is not a
        /// MasterDetailPage.
        /// </summary>
        public void ResetNavigation()
        {
            if (Application.Current != null)
            {
                if (Application.Current.MainPage is MasterDetailPage masterDetailsPage)
                {
                    masterDetailsPage.IsPresented = false;
                    //Reset RemoteControlMenuItem Parameters
                    if (masterDetailsPage.Master is DrawerPage drawerPage)
                    {
                        // The cast assumes the drawer page is bound to a DrawerViewModel, and
                        // FirstOrDefault assumes a RemoteControlPage item exists; the next line
                        // writes to the result either way.
                        var remoteControlMenuItem = (drawerPage.BindingContext as DrawerViewModel).MenuItems.FirstOrDefault(menuItem => menuItem.TargetPageType == typeof(RemoteControlPage));
                        remoteControlMenuItem.Parameters = null;
                    }

                    if (masterDetailsPage.Detail is NavigationPage navPage)
                    {
                        // The pop is started but not awaited. The detail page is then swapped for
                        // a new navigation page around an empty base page, so the old stack is
                        // dropped anyway.
                        navPage.PopToRootAsync();
                        ((MasterDetailPage)Application.Current.MainPage).Detail = new BaseNavigationPage(new BaseContentPage(true));
                    }
                    else if (masterDetailsPage.Detail.BindingContext is BaseViewModel viewModel)
                    {
                        // A detail page without a navigation wrapper is reset through its own view
                        // model's PopToRoot delegate instead.
                        viewModel.PopToRoot();
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Routes the user to the next screen based on the status stored in Settings. An incomplete
        /// profile goes to the missing-data form. A partly accepted set of policies goes to the
        /// policy screens. An active user gets the main screen. Any other status leaves navigation
        /// unchanged.
        /// </summary>
        public async Task TransitionToPageDependingOfUserStatus()
        {
            var mainUser = Settings.MainUser;
            bool isDemoMode = Settings.IsDemoMode;
            switch (Settings.UserStatus)
            {
                case UserState.Incomplete:
                    await PushView(new MissingDataPage("Create new user"), new ViewTransitionArgs(isAnimated: false));
                    break;

                case UserState.Active:
                    // In demo mode analytics stay as they are. Otherwise the analytics service is
                    // switched on only if the usage-data policy has been accepted.
                    if (!isDemoMode)
                    {
                        await App.Services.FindService<IAnalyticsService>().SetEnabledAsync(SettingsHelper.IsPolicyAccepted("Application Usage Data"));
                    }

                    // The user may link a device only if they hold a permission entry for their
                    // own id with the Administrator role.
                    var canLinkDevice = mainUser.Permissions.FirstOrDefault(permission => permission.UserId == mainUser.Id && permission.Role == Role.Administrator) != null;
                    // The connection wizard is offered only to a new administrator with no medical
                    // devices and no managed users. A user who already has a device, or who
                    // manages someone, skips it.
                    var shallPushConnectionWizard = mainUser.MedicalDevices.IsEmpty() && mainUser.ManagedUsers.IsEmpty() && canLinkDevice;

                    // The stack is cleared before the wizard is pushed as a modal, so the wizard
                    // opens over a root page and not over the login or policy screens.
                    await PopToRoot();

                    if (shallPushConnectionWizard)
                    {
                        Settings.SelectedCommunicationInterface = Configuration.CommunicationInterface.CommunicationInterface.NotDefined;
                        await Application.Current.MainPage.Navigation.PushModalAsync(new BaseNavigationPage(new Views.Wizard.ScanningPage()));
                    }

                    // The detail page is chosen and the login service is told of the login even
                    // when the wizard was pushed, so the main screen is ready beneath the modal.
                    InitializeDetailPage();
                    var loginService = isDemoMode ? App.DemoServices.FindService<ILoginService>() : App.Services.FindService<ILoginService>();
                    loginService.UserHasLoggedIn();

                    break;
                case UserState.PolicyPartlyAccepted:
                    IPolicyManagementService policyManagementService = isDemoMode ? App.DemoServices.FindService<IPolicyManagementService>() : App.Services.FindService<IPolicyManagementService>();
                    var termsConditionsPolicy = policyManagementService.GetPolicyWithName(StringConstants.TermsAndConditionsPolicyName);
                    // If a terms-and-conditions policy exists and is not yet accepted, that single
                    // policy is shown first. Otherwise the list of policies still not handled is
                    // shown.
                    if (termsConditionsPolicy != null && !policyManagementService.IsPolicyAccepted(StringConstants.TermsAndConditionsPolicyName))
                    {
                        await PushView(new Views.EULA.EditPolicyPage(mainUser.Id, termsConditionsPolicy.Id), new ViewTransitionArgs(isAnimated: false));
                    }
                    else
                    {
                        await PushView(new Views.EULA.PoliciesPage(userId: mainUser.Id, showOnlyNotHandledPolicies: true), new ViewTransitionArgs(isAnimated: false));
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the remote control when any known user has a medical device, and otherwise opens
        /// the user page.
        /// </summary>
        public void InitializeDetailPage()
        {
            IUserManagementService userManagementService = Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>();
            if (userManagementService.IsThereAUserWithMedicalDevice())
            {
                OpenDetailPage(typeof(RemoteControlPage));
            }
            else
            {
                OpenDetailPage(typeof(UserPage));
            }
        }

        /// <summary>
        /// Opening a page here means selecting its drawer menu item. Parameters are written only
        /// when optionalParams is non-null, so earlier parameters on that item stay in place
        /// otherwise.
        /// </summary>
        public void OpenDetailPage(Type pageType, object optionalParams = null)
        {
            if (Application.Current.MainPage is MasterDetailPage masterDetails)
            {
                if (masterDetails.Master.BindingContext is DrawerViewModel vm)
                {
                    var menuItem = vm.MenuItems.FirstOrDefault(item => item.TargetPageType == pageType);
                    if (optionalParams != null) menuItem.Parameters = optionalParams;
                    vm.SelectedMenuItem = menuItem;
                }
            }
        }

        /// <summary>
        /// Handles an incoming request to manage another user. It builds a minimal user for the
        /// requester, shows an approve/reject dialog, and then either asks for a role and grants it
        /// or sends a rejection. Convert.ToInt64 throws FormatException if the requester id is not
        /// numeric.
        /// </summary>
        public async System.Threading.Tasks.Task HandleRequestToManage(String requesterName, String managedName, String requesterId, String managedId)
        {
            FinetunerUser requester = new FinetunerUser();
            requester.Id = System.Convert.ToInt64(requesterId);
            // Only the first two space-separated words are used, so "first middle last" gives
            // first name "first" and last name "middle", and the rest is dropped.
            if (requesterName.Contains(" "))
            {
                string[] splitString = requesterName.Split(' ');
                requester.FirstName = splitString[0];
                requester.LastName = splitString[1];
            }
            else
            {
                requester.FirstName = requesterName.Trim();
            }

            IUserManagementService userManagementService = Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>();
            // The requester's picture is fetched and stored before the dialog opens, so the dialog
            // can show it.
            requester.Picture = await userManagementService.SaveUserPictureAndGetPath(requester.Id);
            var decisionDialogService = new DecisionDialogService(PopupNavigation.Instance);
            DecisionDialogResult result = await decisionDialogService.DisplayDialog(requester.Picture, requesterName, String.Format(AppResource.Notification_Guardian_PermissionRequest_txt, requesterName, managedName), AppResource.General_Reject_btn, AppResource.General_Approve_btn);

            // Cancelling only closes the dialog; no reply is sent to the backend, so the request
            // stays open.
            if (result == DecisionDialogResult.Cancelled)
                return;

            if (result == DecisionDialogResult.Accepted)
            {
                var choice = await DisplayRadioButtonsDialog(AppResource.Notification_Guardian_SelectRole_txt, requesterName, managedName, AppResource.General_Cancel_btn, AppResource.General_Save_btn);

                // Item1 is false when the role dialog is cancelled, and then no permission is
                // granted.
                if (choice.Item1)
                {
                    await HandleAcceptGuardianRequest(requesterName, managedName, requesterId, managedId, requester, choice);
                }

            }
            else
            {
                // Every result other than Cancelled or Accepted is treated as a rejection.
                await HandleRejectGuardianRequest(requesterId, managedId);
            }
        }

        async Task HandleRejectGuardianRequest(String requesterId, String managedId)
        {
            (var result, var error) = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.RejectPermissionRequestAsync(Helpers.Settings.MainUser.Id, System.Convert.ToInt64(managedId), System.Convert.ToInt64(requesterId)));
            // A null result means the request failed, and the error returned by
            // TryAndHandleRemoteRequest is shown in an error dialog.
            if (result == null)
            {
                await DisplayDialog("error.png", error.Title, error.Description, AppResource.General_OK_btn, null);
            }
        }

        async Task HandleAcceptGuardianRequest(String requesterName, String managedName, String requesterId, String managedId, FinetunerUser requester, Tuple<Boolean, String> choice)
        {
            var role = choice.Item2;
            // An empty role string means no role was chosen, and nothing is sent.
            if (role != "")
            {
                // The localized role label is mapped back to a value: the administrator label
                // gives 0, the control label gives 1, and any other label gives 2. The value is
                // then converted to permissions for the update request.
                Role roleType = (Role)(role == Resource.AppResource.GuardiansPage_Role_Adminstrator_txt ? 0 : role == AppResource.GuardiansPage_Role_Control_txt ? 1 : 2);

                (var result, var error) = await RestService.Instance.TryAndHandleRemoteRequest(async () => await RestService.Instance.UpdateUserPermissions(System.Convert.ToInt64(requesterId), Helpers.Settings.MainUser.Id, System.Convert.ToInt64(managedId), FinetunerUser.RoleToPermissions(roleType)));
                if (result == null)
                {
                    await DisplayDialog("error.png", error.Title, error.Description, AppResource.General_OK_btn, null);
                }
            }
        }

        /// <summary>
        /// The wording depends on who made the request. If the current user asked, they are told
        /// their request for managedName was rejected. Otherwise the message names the requester as
        /// well.
        /// </summary>
        public async Task DisplayDialogRequestRejected(String requesterName, String managedName, String requesterId, String managedId)
        {
            // String.Compare returns 0 only when the id strings match, for example requesterId
            // "42" and current user id 42.
            String message = 0 == String.Compare(requesterId, Helpers.Settings.MainUser.Id.ToString()) ? String.Format(AppResource.Notification_Guardian_RequestRejected_txt, managedName) : String.Format(AppResource.Notification_Guardian_PermissionRejected_txt, requesterName, managedName);
            await DisplayDialog("error.png", AppResource.Notification_Guardian_RequestRejected_title, message, AppResource.General_Continue_btn, null);
        }

        public async Task DisplayDialogMedicalDeviceRemoved(String userName)
        {
            String message = String.Format(AppResource.Notification_Guardian_RemoveProcessor_txt, userName);
            await DisplayDialog("error.png", AppResource.Notification_Guardian_RemoveProcessor_title, message, AppResource.General_Continue_btn, null);
        }

        /// <summary>
        /// Same requester check as the rejection dialog, but it shows the approval wording with the
        /// success icon.
        /// </summary>
        public async Task DisplayDialogRequestAccepted(String requesterName, String managedName, String requesterId, String managedId)
        {
            String message = 0 == String.Compare(requesterId, Helpers.Settings.MainUser.Id.ToString()) ? String.Format(AppResource.Notification_Guardian_RequestApprovedGuardian_txt, managedName) : String.Format(AppResource.Notification_Guardian_PermissionResponse_txt, requesterName, managedName);
            await DisplayDialog("success.png", AppResource.General_Success_dialog, message, AppResource.General_Continue_btn, null);
        }

        /// <summary>
        /// Refreshes the current user from the backend after a remote change. It first closes any
        /// of the three editing modals that could show stale data, and clears all popups.
        /// </summary>
        public async Task UpdateData()
        {
            if (
               Application.Current.MainPage is MasterDetailPage masterdetail
               && masterdetail.Detail is NavigationPage detailsPage
               && detailsPage.CurrentPage.BindingContext is BaseViewModel viewModel
               )
            {
                var vm = viewModel;
                vm.IsBusy = true;

                try
                {
                    // Only a single open modal is checked. With no modals, or with modals stacked,
                    // none are popped.
                    if (masterdetail.Navigation.ModalStack.Count == 1)
                    {
                        if (Application.Current.MainPage.Navigation.ModalStack[0] is BaseNavigationPage navPage
                            && (navPage.CurrentPage is EditProgramNamesPage
                            || navPage.CurrentPage is RemoteControlCustomizePage 
                            || navPage.CurrentPage is MedicalDevicesDetailPage))
                        {
                            await masterdetail.Navigation.PopModalAsync();
                        }
                    }

                    await PopupNavigation.Instance.ClearAllPopups();
                    IUserManagementService userManagementService = Settings.IsDemoMode ? App.DemoServices.FindService<IUserManagementService>() : App.Services.FindService<IUserManagementService>();
                    // Assigning MainUser sends the synced user through MainUserUpdate, so the
                    // menu, user pages and cache are updated too.
                    MainUser = await userManagementService.SyncTheLoggedInUserWithBackend();
               }
                catch(Exception e)
                {

                }
            }
             // Runs even when the main page is not in the expected master-detail shape.
             OpenDetailPage(typeof(UserPage));
        }

        /// <summary>
        /// Here the requester is compared with MainUser, not with Settings.MainUser. The current
        /// user gets the own-permissions wording, and others get a message naming the requester.
        /// </summary>
        public async Task DisplayDialogPermissionsChanged(String requesterName, String managedName, String requesterId, String managedId)
        {
            String message;
            if (requesterId == MainUser.Id.ToString())
            {
                message = String.Format(AppResource.Notification_Guardian_PermissionsChanged_txt, managedName);
            }
            else
            {
                message = String.Format(AppResource.Notifiaction_Guardian_PermissionChanged_txt, requesterName, managedName);
            }
            await DisplayDialog("success.png", AppResource.Guardian_ChangedPermissions_title, message, AppResource.General_Continue_btn, null);
        }

        public async Task DisplayDialogPermissionsResponse(String requesterName, String managedName, String requesterId, String managedId)
        {
            String message = "";
            if (0 == String.Compare(requesterId, Helpers.Settings.MainUser.Id.ToString()))
                message = String.Format(Resource.AppResource.Notification_Guardian_RequestApprovedGuardian_txt, managedName);
            else
                message = String.Format(Resource.AppResource.Notification_Guardian_PermissionResponse_txt, requesterName, managedName);

            String picture = "iconUser.png";
            // The dialog shows the managed user's picture: the current user's own picture when
            // they are the managed one, or else the matching managed user's picture.
            if (Helpers.Settings.MainUser.Id == Convert.ToInt64(managedId))
                picture = Helpers.Settings.MainUser.Picture;
            else
                picture = this.MainUser.ManagedUsers?.FirstOrDefault(usr => usr.Id == Convert.ToInt64(managedId))?.Picture;

            // A null picture, from a missing managed user, a null list or no stored picture, falls
            // back to the generic icon.
            if (picture == null)
                picture = "iconUser.png";

            var answer = await DisplayDialog(picture, AppResource.General_Success_dialog, message, AppResource.General_Continue_btn, null);
        }

        /// <summary>
        /// Hook for subclasses to enable their commands again; the base version does nothing.
        /// </summary>
        public virtual void RestoreCommands()
        {

        }

        /// <summary>
        /// Hook for subclasses to disable their commands; the base version does nothing.
        /// </summary>
        public virtual void DisableCommands()
        {

        }
        #endregion

        #region Delegates

        /// <summary>
        /// Navigation delegates are supplied from outside. A method that calls one while it is
        /// unset throws NullReferenceException.
        /// </summary>
        public Func<Page, ViewTransitionArgs, Task> PushView { get; set; }
        public Func<ViewTransitionArgs, Task> PopView { get; set; }
        public Func<Task> PopToRoot { get; set; }
        /// <summary>
        /// The returned bool is the user's choice. The methods in this class wait for it but do not
        /// use it.
        /// </summary>
        public delegate Task<bool> DisplayDialogHandler(String icon, String title, String message, String cancel, String accept = null);
        public DisplayDialogHandler DisplayDialog { get; set; }
        /// <summary>
        /// The five strings are message, requester name, managed name, cancel label and accept
        /// label. The tuple holds whether the user confirmed and the chosen role label.
        /// </summary>
        public Func<String, String, String, String, String, Task<Tuple<bool, String>>> DisplayRadioButtonsDialog { get; set; }
        #endregion
    }
}
