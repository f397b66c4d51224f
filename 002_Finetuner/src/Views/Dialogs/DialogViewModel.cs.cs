/*
 * Holds the button texts and commands for Dialog and the TaskCompletionSource that carries the
 * user's choice. Pressing either button disables both commands and clears
 * ShouldPageSetTaskCompletionSource. It then removes the top popup or all popups and completes the
 * task with true for primary or false for secondary. The commands are re-enabled only after those
 * steps finish.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Services.Navigation;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Finetuner.Views.Dialogs
{
    public class DialogViewModel
    {
        internal TaskCompletionSource<bool> DialogClosedTaskCompletionSource { get; }

        public bool IsOnlyPrimaryShown { get; }
        public bool IsPrimaryAndSecondaryShown => !IsOnlyPrimaryShown;

        public string PrimaryText { get; }
        public ICommand PrimaryCommand { get; }
        public bool ShouldPageSetTaskCompletionSource { get; private set; } = true;
        public string SecondaryText { get; }
        public ICommand SecondaryCommand { get; }

        /// <summary>
        /// Backs CanExecute of both commands so a second tap during the awaited popup removal
        /// cannot run a command twice.
        /// </summary>
        bool commandsCanExecute = true;
        readonly bool shouldDismissAllDialogs = true;

        public DialogViewModel(string primaryText, string secondaryText = null, bool shouldDismissAllDialogs = true)
        {
            PrimaryText = primaryText;

            // Only null, not an empty string, hides the secondary button; Dialog passes null when
            // no accept text was given.
            if (secondaryText == null)
            {
                IsOnlyPrimaryShown = true;
            }
            else
            {
                SecondaryText = secondaryText;
            }

            this.shouldDismissAllDialogs = shouldDismissAllDialogs;
            DialogClosedTaskCompletionSource = new TaskCompletionSource<bool>();
            PrimaryCommand =
                new Command(async () => await OnPrimaryCommand(), () => commandsCanExecute);
            SecondaryCommand =
                new Command(async () => await OnSecondaryCommand(), () => commandsCanExecute);
        }

        async Task OnPrimaryCommand()
        {
            ChangeCommandsCanExecute(false);

            // Cleared before popping because the page's OnDisappearing can run during the pop and
            // would otherwise complete the task with false first.
            ShouldPageSetTaskCompletionSource = false;
            
            if (shouldDismissAllDialogs)
            {
                // This also closes any other open dialogs, whose own OnDisappearing then resolves
                // their tasks to false.
                await PopupNavigation.Instance.ClearAllPopups();
            }
            else
            {
                await PopupNavigation.Instance.ClearTopPopUp();
            }

            DialogClosedTaskCompletionSource.TrySetResult(true);

            ChangeCommandsCanExecute(true);
        }

        async Task OnSecondaryCommand()
        {
            ChangeCommandsCanExecute(false);

            ShouldPageSetTaskCompletionSource = false;
            
            if (shouldDismissAllDialogs)
            {
                await PopupNavigation.Instance.ClearAllPopups();
            }
            else
            {
                await PopupNavigation.Instance.ClearTopPopUp();
            }

            DialogClosedTaskCompletionSource.TrySetResult(false);

            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// ChangeCanExecute raises CanExecuteChanged so bound buttons re-query commandsCanExecute;
        /// the casts hold because the constructor assigns both commands as Command instances.
        /// </summary>
        void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;

            ((Command) PrimaryCommand).ChangeCanExecute();
            ((Command) SecondaryCommand).ChangeCanExecute();
        }
    }
}
