/*
 * Backs a popup dialog where one of three roles is picked like a radio group, and a notification
 * message is built from the requester and managed names. The three role setters share
 * SetRoleBoolean, which keeps one role selected and refreshes ChosenRole and Message. The two
 * commands close the popup and complete DialogClosedTaskCompletionSource with true or false, so a
 * caller can await the outcome and then read ChosenRole.
 */
using System;
using System.Threading.Tasks;
using Finetuner.Models;
using Welsarex.Priririo.Finetuner.Core.Model;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Finetuner.Views.Dialogs
{
    public class RadioButtonsViewModel : BaseDataObject
    {
        /// <summary>
        /// Shared by both commands' can-execute checks, so disabling it blocks both buttons at
        /// once.
        /// </summary>
        private bool canExecute = true;

        private bool isAdmin = false;
        private bool isControl = false;
        private bool isObserve = false;
        private string message;
        public string ChosenRole = "";
        public string RequesterName { get; }
        public string ManagedName { get; }

        public bool AreBothButtonsShown { get; }
        public bool IsOnButtonShown => !AreBothButtonsShown;

        public RelayCommand PrimaryCommand { get; }
        public string PrimaryText { get; }
        public RelayCommand SecondaryCommand { get; }
        public string SecondaryText { get; }

        /// <summary>
        /// Awaited by the caller; completed with true by the primary button and false by the
        /// secondary button.
        /// </summary>
        public TaskCompletionSource<bool> DialogClosedTaskCompletionSource { get; } = new TaskCompletionSource<bool>();


        public bool IsAdmin
        {
            get => isAdmin;
            set => SetRoleBoolean(ref isAdmin, value, Resource.AppResource.GuardiansPage_Role_Adminstrator_txt, nameof(IsAdmin), ref isControl, ref isObserve);
        }
        public bool IsControl
        {
            get => isControl;
            set => SetRoleBoolean(ref isControl, value, Resource.AppResource.GuardiansPage_Role_Control_txt, nameof(IsControl), ref isAdmin, ref isObserve);
        }
        public bool IsObserve
        {
            get => isObserve;
            set => SetRoleBoolean(ref isObserve, value, Resource.AppResource.GuardiansPage_Role_Observe_txt, nameof(IsObserve), ref isAdmin, ref isControl);
        }
        /// <summary>
        /// Acts only when SetObservableProperty returns true. Example: setting IsControl to true
        /// while IsAdmin is true clears isAdmin and isObserve and sets ChosenRole to the control
        /// text. Setting the only selected flag to false flips it straight back to true, so the
        /// selection cannot become empty.
        /// </summary>
        private void SetRoleBoolean(ref bool currentRole, bool value, string roleName, string propertyName, ref bool otherRole, ref bool otherRole2)
        {
            if (SetObservableProperty(ref currentRole, value, propertyName))
            {
                if (currentRole)
                {
                    otherRole = false;
                    otherRole2 = false;

                    ChosenRole = roleName;
                }
                else if (!otherRole && !otherRole2)
                    currentRole = true;

                // The other flags change through ref without their own notifications, so all three
                // are raised here.
                OnPropertyChanged(nameof(IsAdmin));
                OnPropertyChanged(nameof(IsControl));
                OnPropertyChanged(nameof(IsObserve));

                UpdateMessage();
            }
        }

        public string Message
        {
            get => message;
            private set => SetObservableProperty(ref message, value);
        }

        private void UpdateMessage()
        {
            // Checks the roles in fixed order. If no flag is set, Message keeps its previous
            // value.
            if (IsAdmin)
                Message = string.Format(Resource.AppResource.Notification_Guardian_RoleAdministrator_txt, RequesterName, ManagedName);
            else if (isControl)
                Message = string.Format(Resource.AppResource.Notification_Guardian_RoleController_txt, RequesterName, ManagedName);
            else if (isObserve)
                Message = string.Format(Resource.AppResource.Notification_Guardian_RoleObserver_txt, RequesterName, ManagedName);
        }

        public RadioButtonsViewModel(string requesterName, string managedName, string closeButtonText, string acceptButtonText = null)
        {
            RequesterName = requesterName;
            ManagedName = managedName;

            // An empty acceptButtonText counts as absent, leaving a single button that shows the
            // close text.
            AreBothButtonsShown = !String.IsNullOrEmpty(acceptButtonText);

            PrimaryText = AreBothButtonsShown ? acceptButtonText : closeButtonText;
            SecondaryText = closeButtonText;

            PrimaryCommand = new RelayCommand(OnPrimaryCommand, () => canExecute);
            SecondaryCommand = new RelayCommand(OnSecondaryCommand, () => canExecute);

            // Runs last because UpdateMessage needs RequesterName and ManagedName already
            // assigned. It also gives ChosenRole and Message their first values.
            IsAdmin = true;
        }

        void ChangeCanExecute(bool value)
        {
            canExecute = value;
            PrimaryCommand.RaiseCanExecuteChanged();
            SecondaryCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Both commands stay disabled while PopAsync is awaited. TrySetResult makes any later
        /// completion attempt a no-op.
        /// </summary>
        private async void OnPrimaryCommand()
        {
            ChangeCanExecute(false);
            await PopupNavigation.Instance.PopAsync(true);
            DialogClosedTaskCompletionSource.TrySetResult(true);
            ChangeCanExecute(true);
        }

        private async void OnSecondaryCommand()
        {
            ChangeCanExecute(false);
            await PopupNavigation.Instance.PopAsync(true);
            DialogClosedTaskCompletionSource.TrySetResult(false);
            ChangeCanExecute(true);
        }
    }
}
