/*
 * Backs the navigation drawer: it builds two static lists of menu entries that open pages, opens
 * the detail page for a tapped entry, and runs logout. A tap flows through TappedCommand to the
 * SelectedMenuItem setter, which marks the entry selected, clears the previous one and calls
 * OpenPage to replace the MasterDetailPage detail and close the drawer. Logout disables its own
 * command, marks this model and the visible detail view model busy, and calls the logout service.
 * On success it shows the welcome page before resetting the user and stored state. Both lists are
 * static, so every instance shares them and each constructor rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Authentication;
using Finetuner.Services.Navigation;
using Finetuner.Views;
using Finetuner.Views.ConnectivityOptions;
using Finetuner.Views.Device_Finder;
using Finetuner.Views.Statistics;
using Welsarex.Asgard.Backend.Models.Common;
using Xamarin.Forms;
using BaseMenuItem = Finetuner.Models.BaseMenuItem;

namespace Finetuner.ViewModels
{
    /// <summary>
    /// Drawer view model.
    /// </summary>
    public class DrawerViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// Static, so it is shared by every DrawerViewModel; each constructor overwrites it, so
        /// MenuItems on any instance returns the items of the most recently built one.
        /// </summary>
        private static ObservableCollection<BaseMenuItem> menuItems = new ObservableCollection<BaseMenuItem>();
        private static List<BaseMenuItem> settingsItems = new List<BaseMenuItem>();

        /// <summary>
        /// Calls the backend on logout, and afterwards clears storage and resets stateful services.
        /// </summary>
        private readonly ILogoutService logoutService;

        private BaseMenuItem selectedMenuItem;
        /// <summary>
        /// Read by the CanExecute of LogoutCommand; change it only through CanInitiateLogout so the
        /// command re-queries it.
        /// </summary>
        private bool canLogout = true;
        /// <summary>
        /// True while logout runs and after a failed logout outside demo mode; tapping any menu
        /// entry sets it back to false.
        /// </summary>
        private bool isLogoutSelected = false;
        #endregion

        #region Constructors
        /// <summary>
        /// DrawerViewModel constructor.
        /// </summary>
        /// <param name="logoutService"></param>
        public DrawerViewModel(ILogoutService logoutService)
        {
            Title = "Drawer";

            // The canExecute closure reads canLogout each time it is queried, so the command stays
            // disabled while SetLogoutInProgress(true) is in effect.
            LogoutCommand = new Command(async () => await LogoutAsync(), () => canLogout);
            TappedCommand = new Command<BaseMenuItem>(OnMenuItemTapped);
            this.logoutService = logoutService;

            // The user entry reads MainUser at construction, so its title and icon show the user
            // at that moment; first name "A" with an empty last name gives "A " trimmed to "A".
            menuItems = new ObservableCollection<BaseMenuItem>
            {
                new BaseMenuItem
                {
                    // Parameters holds the user object; OpenPage passes it to the UserPage
                    // constructor through Activator.CreateInstance.
                    TargetPageType = typeof(UserPage),
                    Title = (MainUser.FirstName + " " + MainUser.LastName).Trim(),
                    Icon = string.IsNullOrEmpty(MainUser.Picture) ? "iconUser.png" : MainUser.Picture,
                    Parameters = MainUser,
                    Description = "UserPageItem"
                },
                new BaseMenuItem
                {
                    TargetPageType = typeof(RemoteControlPage),
                    Title = AppResource.General_RemoteControl_title,
                    Icon = "iconRemote.png",
                    Description = "RemotePageItem"
                },
                new BaseMenuItem
                {
                    TargetPageType = typeof(DeviceFinderPage),
                    Title = AppResource.General_DeviceFinder_title,
                    Icon = "iconDeviceFinder.png",
                    Description = "DeviceFinderPageItem"
                },
                new BaseMenuItem
                {
                    TargetPageType = typeof(StatisticsPage),
                    Title = AppResource.General_Statistics_title,
                    Icon = "iconStatistics.png",
                    Description = "StatisticsPageItem"
                },
                new BaseMenuItem
                {
                    TargetPageType = typeof(ConnectivityOptionsPage),
                    Title = AppResource.General_ConnectivityOptions_txt,
                    Icon = "ConfigureDevices.png",
                    Description = "ConnectivityOptionsItem"
                },
            };

            // Lower list of settings entries; none has Parameters, so OpenPage creates these pages
            // with their parameterless constructors.
            settingsItems = new List<BaseMenuItem>
            {
                new BaseMenuItem
                {
                    TargetPageType = typeof(NotificationsPage),
                    Title = AppResource.General_Notifications_title,
                    Icon = "Notification.png",
                    Description = "NotificationsPageItem"
                },
                new BaseMenuItem
                {
                    TargetPageType = typeof(PreferencesPage),
                    Title = AppResource.General_Preferences_txt,
                    Icon = "iconSettings.png",
                    Description = "PreferencesPageItem"
                },
                new BaseMenuItem
                {
                    TargetPageType = typeof(Views.Settings.Preferences.LinksKnowledgePage),
                    Title = AppResource.General_Information_txt,
                    Icon = "URL.png",
                    Description = "LinksKnowledgePageItem"
                },
                new BaseMenuItem
                {
                    TargetPageType = typeof(Views.Settings.UserManualPage),
                    Title = AppResource.General_Information_txt,
                    Icon = "iconHelp.png",
                    Description = "UserManualPageItem"
                },
            };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set without comparing to the old value, so every assignment raises a change
        /// notification.
        /// </summary>
        public bool IsLogoutSelected
        {
            get { return isLogoutSelected; }
            set
            {
                isLogoutSelected = value;
                OnPropertyChanged(nameof(IsLogoutSelected));
            }
        }
        #endregion

        #region Commands
        public ICommand LogoutCommand { get; }
        /// <summary>
        /// Steps in order: lock the command and mark busy, flag logout and clear the menu
        /// selection, call the backend, then on success go to the welcome page and reset the user
        /// and storage. A BackendRequestFailedException ends the method after a dialog; any other
        /// exception propagates to the caller.
        /// </summary>
        public async Task LogoutAsync()
        {
            SetLogoutInProgress(true);

            IsLogoutSelected = true;
            // Clears only the upper list; settings entries keep their IsSelected state.
            DeselectMenuItems();

            try
            {
                await logoutService.PerformLogoutAsync();
            }
            catch (BackendRequestFailedException requestFailedException)
            {
                await DisplayDialog(
                    "error.png",
                    requestFailedException.ErrorTitle,
                    requestFailedException.Message,
                    AppResource.General_OK_btn,
                    null);

                // Outside demo mode the command is unlocked and busy is cleared so the user can
                // retry, while logout stays flagged as selected.
                if (!Settings.IsDemoMode)
                {
                    SetLogoutInProgress(false);
                    IsLogoutSelected = true;
                }
                return;
            }

            // Navigation to the welcome page runs before MainUser and the stored state are reset.
            await ShowWelcomePage();

            // Replaces the user with an empty FinetunerUser; the static menu list still holds the
            // previous user's entry until a new DrawerViewModel is built.
            MainUser = new FinetunerUser();

            logoutService.ClearStorageAndResetStatefulServices();

            // Reached only on success; unlocks the command and clears the logout flag.
            SetLogoutInProgress(false);
            IsLogoutSelected = false;
        }

        /// <summary>
        /// Deselects the menu items when on LogoutView
        /// </summary>
        private static void DeselectMenuItems()
        {
            foreach (var item in menuItems)
                item.IsSelected = false;
        }

        /// <summary>
        /// Resets navigation and pushes a new navigation page rooted at WelcomePage; any exception
        /// from the push is swallowed, so callers carry on even if it fails.
        /// </summary>
        public async Task ShowWelcomePage()
        {
            ResetNavigation();

            try
            {
                await PushView(new Views.Base.BaseNavigationPage(new WelcomePage()), new ViewTransitionArgs(true, true));
            }
            catch { }
        }

        /// <summary>
        /// Keeps three states in step: the command's can-execute (inverted), this model's IsBusy,
        /// and the IsBusy of the view model shown in the detail page.
        /// </summary>
        private void SetLogoutInProgress(bool isInProgress)
        {
            CanInitiateLogout(!isInProgress);
            IsBusy = isInProgress;
            SetDetailPageIsBusy(isInProgress);
        }

        private void SetDetailPageIsBusy(bool value)
        {
            try
            {
                // Walks from MainPage to the MasterDetailPage, then its BaseNavigationPage detail,
                // then the top page of that stack; if any link has another type, nothing is
                // changed.
                if (Application.Current.MainPage is MasterDetailPage masterDetailPage)
                {
                    if (masterDetailPage.Detail != null)
                    {
                        if (masterDetailPage.Detail is Views.Base.BaseNavigationPage noboNavigationPage)
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            var vm = noboNavigationPage.Navigation.NavigationStack.Last().BindingContext as BaseViewModel;
                            // Last() throws on an empty navigation stack; the catch below swallows
                            // that and any other exception, so marking the detail busy is best
                            // effort.
                            if (vm != null)
                            {
                                vm.IsBusy = value;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Setting canLogout alone does not refresh bound controls; ChangeCanExecute raises
        /// CanExecuteChanged so they query the closure again.
        /// </summary>
        private void CanInitiateLogout(bool value)
        {
            canLogout = value;
            // ReSharper disable once PossibleInvalidCastException
            ((Command)LogoutCommand).ChangeCanExecute();
        }

        public ICommand TappedCommand { get; }
        /// <summary>
        /// Toggles the entry, then hands it to SelectedMenuItem, whose setter forces IsSelected to
        /// true, so after a tap the entry is always selected. For example, a selected entry that is
        /// tapped goes to false, then back to true, and its page is opened again.
        /// </summary>
        private void OnMenuItemTapped(BaseMenuItem selectedMenuEntry)
        {
            selectedMenuEntry.IsSelected = !selectedMenuEntry.IsSelected;
            SelectedMenuItem = selectedMenuEntry;
            // A tap on any menu entry clears the logout highlight.
            IsLogoutSelected = false;
        }
        #endregion

        /// <summary>
        /// Gets or set the Object containing the upper List
        /// </summary>
        public ObservableCollection<BaseMenuItem> MenuItems
        {
            get => menuItems;
            // SetObservableProperty stores into the static field, so a replacement is seen by
            // every instance.
            set => SetObservableProperty(ref menuItems, value);
        }

        /// <summary>
        /// Gets or set the Object containing the Lower List
        /// </summary>
        public List<BaseMenuItem> SettingsItems
        {
            get => settingsItems;
            set => SetObservableProperty(ref settingsItems, value);
        }

        /// <summary>
        /// Gets or sets the selected item (used to open the page)
        /// </summary>
        public BaseMenuItem SelectedMenuItem
        {
            get => selectedMenuItem;
            set
            {
                // A null value is ignored, leaving the current selection and page unchanged.
                if (value != null)
                {
                    // Only a different previous entry is cleared; selecting the same entry again
                    // keeps it selected and still calls OpenPage.
                    if (selectedMenuItem != null && selectedMenuItem != value)
                        selectedMenuItem.IsSelected = false;

                    SetObservableProperty(ref selectedMenuItem, value);
                    selectedMenuItem.IsSelected = true;
                    // nameof(SelectedMenuItem.IsSelected) evaluates to "IsSelected", so this
                    // notification is raised on the drawer view model under that name.
                    OnPropertyChanged(nameof(SelectedMenuItem.IsSelected));

                    // OpenPage returns an already completed Task, so discarding it here drops no
                    // pending work.
                    OpenPage(value);
                }
            }
        }

        /// <summary>
        /// Replaces the detail with a new navigation page for the item's target type and closes the
        /// drawer. It returns Task.CompletedTask on every path and does nothing when MainPage is
        /// not a MasterDetailPage.
        /// </summary>
        private Task OpenPage(BaseMenuItem item)
        {
            if (Application.Current.MainPage is MasterDetailPage masterDetailPage)
            {
                if (masterDetailPage.Detail is Views.Base.BaseNavigationPage navigationPage)
                {
                    // Special case: the remote control page is already shown and the item also
                    // targets it.
                    if (navigationPage.CurrentPage.GetType() == typeof(RemoteControlPage) &&
                        item.TargetPageType == typeof(RemoteControlPage))
                    {
                        // Parameters must be a FinetunerUser here; its Id is compared with the Id
                        // of the user behind the page's selected recipient. On a match the current
                        // page is kept and only the drawer closes.
                        if (item.Parameters != null &&
                            ((FinetunerUser)item.Parameters).Id ==
                            ((Remote_Control.RemoteControlViewModel)navigationPage.CurrentPage.BindingContext).SelectedRecipient.User.Id)
                        {
                            masterDetailPage.IsPresented = false;
                            return Task.CompletedTask;
                        }
                    }
                }

                try
                {
                    // When Parameters is set, the target type needs a constructor taking it;
                    // otherwise Activator.CreateInstance throws, and the catch keeps the old
                    // detail page.
                    masterDetailPage.Detail = new Views.Base.BaseNavigationPage(item.Parameters != null
                        ? (Page) Activator.CreateInstance(item.TargetPageType, item.Parameters)
                        : (Page) Activator.CreateInstance(item.TargetPageType));
                }
                catch (Exception)
                {
                    // ignored
                }

                // Runs whether or not page creation succeeded, so the drawer always closes when
                // MainPage is a MasterDetailPage.
                masterDetailPage.IsPresented = false;
            }

            return Task.CompletedTask;
        }
    }
}
