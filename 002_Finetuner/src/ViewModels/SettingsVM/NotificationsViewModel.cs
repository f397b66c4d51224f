/*
 * Loads the main user's notifications from the backend, lists them and opens a dialog for
 * whichever one is tapped. LoadAsync runs the base load and then GetUserNotifications. That method
 * skips the backend in demo mode, shows an error dialog when the request fails, and otherwise
 * stores the list in Settings and appends it to UserNotifications. Tapping an item runs
 * OnNotificationTappedAsync through TappedNotificationCommand. The handler turns that command off
 * for its whole run, marks the item read, reads its string Properties and picks a dialog from the
 * notification's Type.
 */
using Finetuner.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Resource;
using System.Windows.Input;
using Finetuner.Helpers;
using Welsarex.Asgard.Backend.Models.Notifications;
using Finetuner.Abstractions;
using Welsarex.Priririo.Finetuner.Core.Analytics;

namespace Finetuner.ViewModels.SettingsVM
{
    public class Notification : BaseDataObject
    {
        /// <summary>
        /// Holds a backend notification class; OnNotificationTappedAsync compares it with
        /// typeof(...) to choose how the tap is handled.
        /// </summary>
        public Type Type { get; set; }

        public long Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// The tap handler reads the keys RequesterName, ManagedUserName, RequesterId and
        /// ManagedUserId for every type except MedicalDeviceRemovedNotification, which reads
        /// UserId; ids are strings that are turned into long with Convert.ToInt64.
        /// </summary>
        public Dictionary<string, string> Properties { get; set; }

        private bool read;

        public bool Read
        {
            get
            {
                return read;
            }
            set
            {
                SetObservableProperty(ref read, value);
            }
        }
    }

    /// <summary>
    /// ViewModel for the Notifications Page Content
    /// </summary>
    public class NotificationsViewModel : BaseViewModel, IAsyncInitialization
    {
        private bool noNotifications;
        private bool isListVisible;
        /// <summary>
        /// This is the CanExecute predicate of TappedNotificationCommand; it starts true so the
        /// first tap is accepted.
        /// </summary>
        private bool canOpenNotification = true;

        public NotificationsViewModel(IAnalyticsService analyticsService)
        {
            IsListVisible = false;
            // The command reads canOpenNotification on each check; CanInitiateOpenNotification
            // calls ChangeCanExecute after changing it, so the new value takes effect.
            TappedNotificationCommand = new Command<Notification>(
                async (Notification notification) => await OnNotificationTappedAsync(notification), (Notification notification) => canOpenNotification);
            analyticsService.TrackEvent("NotificationsPageOpened");
            // Busy is set before LoadAsync runs, so the page shows loading at once;
            // GetUserNotifications clears it on both the demo path and the normal path.
            IsBusy = true;
        }

        public override async Task LoadAsync(object parameter = null)
        {
            await base.LoadAsync(parameter);
            await GetUserNotifications();
        }

        /// <summary>
        /// Fetch all notifications for the user for today from the backend
        /// </summary>
        private async Task GetUserNotifications()
        {
            // In demo mode nothing is fetched, and NoNotifications and IsListVisible keep their
            // initial false values.
            if (Settings.IsDemoMode == true)
            //demo    
            {
                IsBusy = false;
                return;
            }

            IsBusy = true;

            List<Notification> result = null;
            // The returned tuple has the payload in Item1, or null on failure; Item2 then carries
            // the Title and Description shown in the error dialog.
            var getNotificationsForUserResult = await RestService.Instance.TryAndHandleRemoteRequest(
                async () => await RestService.Instance.GetNotificationsForUser(Settings.MainUser.Id));
            if (getNotificationsForUserResult.Item1 != null)
            {
                // The 'as' cast gives null if the payload is not a List<Notification>, so nothing
                // is added and no error dialog is shown.
                result = getNotificationsForUserResult.Item1 as List<Notification>;
            }
            else
            {
                await DisplayDialog(
                        "error.png",
                        getNotificationsForUserResult.Item2.Title,
                        getNotificationsForUserResult.Item2.Description,
                        AppResource.General_OK_btn,
                        null);
            }

            if (result != null)
            {
                Settings.Notifications = result; //save notifications in settings for in-app notification here
                foreach (var n in result)
                {
                    UserNotifications.Add(n);
                }
            }

            // For example, 0 items gives NoNotifications true and IsListVisible false, and 3 items
            // gives the reverse; after an error the count is whatever the collection already held.
            NoNotifications = UserNotifications.Count == 0;
            IsListVisible = !NoNotifications;

            IsBusy = false;
        }

        public ObservableCollection<Notification> UserNotifications { get; set; } = new ObservableCollection<Notification>();

        public ICommand TappedNotificationCommand { get; }

        /// <summary>
        /// Function that executes after a notification on the list has been tapped.
        /// Specific actions depending on the type of notification.
        /// </summary>
        /// <param name="selectedNotification"></param>
        private async Task OnNotificationTappedAsync(Notification selectedNotification)
        {
            CanInitiateOpenNotification(false);

            // The item is marked read before any dialog, so the list can show it as read right
            // away.
            selectedNotification.Read = true;
            
            var notificationProps = selectedNotification.Properties;
            // These stay empty strings for MedicalDeviceRemovedNotification, which carries no
            // requester or managed-user entries.
            var requesterName = "";
            var managedName = "";
            var requesterId = "";
            var managedId = "";
            //this notification does not include further info
            if(selectedNotification.Type != typeof(MedicalDeviceRemovedNotification))
            {
                requesterName = notificationProps["RequesterName"].Trim();
                managedName = notificationProps["ManagedUserName"].Trim();
                requesterId = notificationProps["RequesterId"];
                managedId = notificationProps["ManagedUserId"];
            }
            

            //Permissions Page View 
            if (selectedNotification.Type == typeof(PermissionRequestNotification))
            {
                var isAlreadyAnswered = await IsRequestAlreadyAnsweredAsync(Convert.ToInt64(requesterId), Convert.ToInt64(managedId));
                // A true answer from the backend check leads to HandleRequestToManage; false,
                // which is also the result when the check request fails, only shows an
                // informational dialog.
                if(isAlreadyAnswered)
                {
                    await HandleRequestToManage(requesterName, managedName, requesterId, managedId);
                }
                else
                {
                    //dialog
                    var picture = "iconUser.png"; //default
                    // Picture choice: the requester's picture if the requester is found among the
                    // managed user's managers, otherwise the managed user's picture, otherwise
                    // "iconUser.png"; the null-conditionals cover a missing user or a null
                    // Managers list.
                    var user = Settings.MainUser.ManagedUsers
                            .FirstOrDefault(usr => usr.Id == Convert.ToInt64(managedId));
                    var requester = user?.Managers?.FirstOrDefault(m => m.Id == Convert.ToInt64(requesterId));
                    var message = string.Format(AppResource.Notification_Guardian_PermissionRequest_txt, requesterName, managedName);
                    //may be the default guardian profile picture is set
                    if (requester != null) picture = requester.Picture;
                    else if (user != null) picture = user.Picture;
                    _ = await DisplayDialog(
                            picture,
                            requesterName,
                            message,
                            AppResource.General_Continue_btn,
                            null
                            );
                }
            }
            else if (selectedNotification.Type == typeof(PermissionsAcceptedNotification))
            {
                await DisplayDialogPermissionsResponse(requesterName, managedName, requesterId, managedId);
            }

            else if (selectedNotification.Type == typeof(PermissionsChangedNotification))
            {
                await DisplayDialogPermissionsChanged(requesterName, managedName, requesterId, managedId);
            }
            else if (selectedNotification.Type == typeof(PermissionsRejectedNotification))
            {
                await DisplayDialogRequestRejected(requesterName, managedName, requesterId, managedId);
            }
            else if (selectedNotification.Type == typeof(MedicalDeviceRemovedNotification))
            {
                // The recipient can be the main user or one of the main user's managed users; if
                // UserId matches neither, no dialog is shown.
                var recipientId = Convert.ToInt64(notificationProps["UserId"]);
                var recipientUser = Settings.MainUser.Id == recipientId ? Settings.MainUser : Settings.MainUser.ManagedUsers.FirstOrDefault(man => man.Id == recipientId);
                if(recipientUser != null)
                {
                    // Concat with a space and then Trim drops the stray space when a name part is
                    // empty, so "Ann" with an empty last name gives "Ann".
                    var recipientName = string.Concat(recipientUser.FirstName, " ", recipientUser.LastName).Trim();
                    await DisplayDialogMedicalDeviceRemoved(recipientName);
                    
                }
                
            }

            CanInitiateOpenNotification(true);

           
        }

        /// <summary>
        /// The cast is needed because the property is typed ICommand; in Xamarin.Forms
        /// Command&lt;T&gt; derives from Command, so ChangeCanExecute is reached.
        /// </summary>
        private void CanInitiateOpenNotification(bool v)
        {
            canOpenNotification = v;
            (TappedNotificationCommand as Command)?.ChangeCanExecute();
        }

        /// <summary>
        /// checks if the request has already been accepted/declied
        /// </summary>
        /// <returns>returns bool value</returns>
        private async Task<bool> IsRequestAlreadyAnsweredAsync(long requesterId, long managedId)
        {
            // False is the default, and it stays false when the request fails, because Item1 is
            // then null.
            bool success = false;

            var sendPermissionResult = await RestService.Instance.TryAndHandleRemoteRequest(
            async () => await RestService.Instance.DidAlreadySendPermissionRequest(MainUser.Id, managedId, requesterId));
            if (sendPermissionResult.Item1 != null)
            {
                // Item1 is unboxed directly to bool.
                success = (bool)sendPermissionResult.Item1;
            }
            return success;
        }

        public Task Initialization { get; private set; }

        /// <summary>
        /// helper class used to store a clear name for the time to display
        /// </summary>
        private class DisplayedNotification
        {
            public Notification Notification { get; set; }

            public string Time { get; set; }
        }

        /// <summary>
        /// GetUserNotifications always sets this property together with IsListVisible, as its
        /// opposite.
        /// </summary>
        public bool NoNotifications
        {
            get { return noNotifications; }

            set
            {
                SetObservableProperty(ref noNotifications, value);
            }
        }

        public bool IsListVisible
        {
            get { return isListVisible; }

            set
            {
                SetObservableProperty(ref isListVisible, value);
            }
        }
    }
}
