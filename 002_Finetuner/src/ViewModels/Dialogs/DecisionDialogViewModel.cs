/*
 * Backs a popup with an icon, a title, a message and two buttons, and exposes the user's decision
 * as Task. Primary yields Accepted, secondary Rejected and UnloadAsync Cancelled. The first of
 * these wins, and both commands are disabled after it, so the dialog is single-use. Closing the
 * popup is left to whoever awaits Task.
 */
using Finetuner.Services.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Dialogs
{
    public class DecisionDialogViewModel
    {
        private readonly Rg.Plugins.Popup.Contracts.IPopupNavigation popupNavigation;

        public string Icon { get; }
        public string Title { get; }
        public string Message { get; }
        public string PrimaryText { get; }
        public Command PrimaryCommand { get; }
        public string SecondaryText { get; }
        public Command SecondaryCommand { get; }

        public Task<DecisionDialogResult> Task { get => taskCompletionSource.Task; }
        private TaskCompletionSource<DecisionDialogResult> taskCompletionSource { get; } = new TaskCompletionSource<DecisionDialogResult>();

        /// <summary>
        /// Shared gate for both commands; nothing in this class sets it back to true.
        /// </summary>
        private bool commandsCanExecute = true;

        public DecisionDialogViewModel(Rg.Plugins.Popup.Contracts.IPopupNavigation popupNavigation, string icon, string title, string message, string primaryText, string secondaryText)
        {
            this.popupNavigation = popupNavigation;

            // Every displayed string is required, and a null argument fails at construction rather
            // than at binding time.
            Icon = icon ?? throw new ArgumentNullException(nameof(icon));
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Message = message ?? throw new ArgumentNullException(nameof(message));
            PrimaryText = primaryText ?? throw new ArgumentNullException(nameof(primaryText));
            SecondaryText = secondaryText ?? throw new ArgumentNullException(nameof(secondaryText));

            PrimaryCommand = new Command(async () => await OnPrimaryCommand(), () => commandsCanExecute);
            SecondaryCommand = new Command(async () => await OnSecondaryCommand(), () => commandsCanExecute);
        }

        public async Task UnloadAsync()
        {
            // Disables the buttons before completing, so no tap can race the unload. If a button
            // already produced Accepted or Rejected, TrySetResult leaves that result in place.
            ChangeCommandsCanExecute(false);
            await System.Threading.Tasks.Task.Run(() => taskCompletionSource.TrySetResult(DecisionDialogResult.Cancelled));
        }

        private Task OnPrimaryCommand()
        {
            ChangeCommandsCanExecute(false);

            taskCompletionSource.TrySetResult(DecisionDialogResult.Accepted);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private Task OnSecondaryCommand()
        {
            ChangeCommandsCanExecute(false);

            taskCompletionSource.TrySetResult(DecisionDialogResult.Rejected);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            PrimaryCommand.ChangeCanExecute();
            SecondaryCommand.ChangeCanExecute();
        }
    }
}
