using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Finetuner.Models;
using Finetuner.Services.UserService;

namespace Finetuner.ViewModels.Remote_Control
{
    /// <summary>
    /// A user whose devices can be shown: the logged-in user or a managed user.
    /// </summary>
    public class SelectableRecipient : BaseDataObject
    {
        public SelectableRecipient(FinetunerUser user)
        {
            User = user;
            // Trimming removes the gap when a name part is empty or null. For example, a null
            // first name and the last name "Doe" give "Doe".
            NameAndSurname = (user.FirstName + " " + user.LastName).Trim();
        }

        public FinetunerUser User { get; }

        public string NameAndSurname { get; }
    }

    /// <summary>
    /// The users with a medical device (the logged-in user first, then the managed users), the one
    /// selected (kept as the currently selected user) and the others to pick from.
    /// </summary>
    public class UserSelectionViewModel : BaseViewModel
    {
        private readonly IUserManagementService userManagementService;
        private readonly List<SelectableRecipient> allRecipients = new List<SelectableRecipient>();
        private SelectableRecipient selectedRecipient;

        public UserSelectionViewModel(IUserManagementService userManagementService)
        {
            this.userManagementService = userManagementService ?? throw new ArgumentNullException(nameof(userManagementService));

            // Without a logged-in user there are no recipients. SelectedRecipient stays null and
            // IsSelectableUserNotJustMainUser stays false.
            var loggedInUser = userManagementService.GetLoggedInUser();
            if (loggedInUser == null)
                return;

            // The logged-in user comes first, so it is the fallback selection. Users without
            // medical devices are left out.
            foreach (var user in new[] { loggedInUser }.Concat(loggedInUser.ManagedUsers ?? Enumerable.Empty<FinetunerUser>()))
            {
                if (user.MedicalDevices != null && user.MedicalDevices.Any())
                    allRecipients.Add(new SelectableRecipient(user));
            }

            // This is true only if at least one managed user has devices.
            IsSelectableUserNotJustMainUser = allRecipients.Any(recipient => recipient.User.Id != loggedInUser.Id);

            var selectedUserId = userManagementService.GetCurrentlySelectedUserId();
            // A stored id that is no longer among the recipients falls back to the first one. With
            // no recipients the setter receives null and nothing changes.
            SelectedRecipient = allRecipients.FirstOrDefault(recipient => recipient.User.Id == selectedUserId) ?? allRecipients.FirstOrDefault();
        }

        public IEnumerable<SelectableRecipient> AllRecipients => allRecipients;

        public ObservableCollection<SelectableRecipient> RecipientsToSelectAndDisplay { get; } = new ObservableCollection<SelectableRecipient>();

        public bool IsSelectableUserNotJustMainUser { get; }

        public SelectableRecipient SelectedRecipient
        {
            get => selectedRecipient;
            set
            {
                // The selection can never be cleared. A null value also leaves the list of others
                // untouched.
                if (value == null)
                    return;

                SetObservableProperty(ref selectedRecipient, value);
                // The id is stored on every set, even when the same recipient is set again.
                userManagementService.SetCurrentlySelectedUser(value.User.Id);

                RecipientsToSelectAndDisplay.Clear();
                // The others are chosen by reference, so the list holds every recipient except the
                // selected one.
                foreach (var recipient in allRecipients.Where(recipient => recipient != value))
                    RecipientsToSelectAndDisplay.Add(recipient);
            }
        }
    }
}
