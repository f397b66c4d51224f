/*
 * Shows a list of option entries in a popup and reports through Task how it ended. The three
 * results are a tapped entry, a user back action, or a system dismissal. Each MoreOptionsEntry is
 * wrapped so the list can bind to its text and automation id. Tap and back first set
 * userCausedAction, then clear all popups, and then complete the task. UnloadAsync reports a
 * system dismissal only when no user action has started, so a tap or back result is not replaced
 * by one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Finetuner.Services.MoreOptions;
using Finetuner.Services.Navigation;

using Rg.Plugins.Popup.Contracts;

using Xamarin.Forms;

namespace Finetuner.ViewModels.Dialogs.MoreOptions
{
    public class MoreOptionsEntryViewModel
    {
        public MoreOptionsEntry MoreOptionsEntry { get; }
        public string Text => MoreOptionsEntry.Text;
        public string AutomationId => MoreOptionsEntry.AutomationId;

        public MoreOptionsEntryViewModel(MoreOptionsEntry moreOptionsEntry)
        {
            MoreOptionsEntry = moreOptionsEntry;
        }
    }
    public class MoreOptionsViewModel : BaseViewModel
    {
        private readonly IPopupNavigation popupNavigation;
        private readonly TaskCompletionSource<MoreOptionsResult> tcs = new TaskCompletionSource<MoreOptionsResult>();
        public Task<MoreOptionsResult> Task => tcs.Task;

        /// <summary>
        /// This is set before popups are cleared. An unload that runs while a user action is in
        /// progress then does not report a system dismissal.
        /// </summary>
        private bool userCausedAction = false;

        public MoreOptionsViewModel(IPopupNavigation popupNavigation, IEnumerable<MoreOptionsEntry> entries)
        {
            this.popupNavigation = popupNavigation;
            SetupEntries(entries);

            TappedCommand = new Command<MoreOptionsEntryViewModel>(
                    async (MoreOptionsEntryViewModel model) => await OnTappedCommand(model),
                    _ => canExecute);
            BackCommand = new Command(async _ => await OnBackCommand(), a => canExecute);
        }
        public override Task UnloadAsync(object parameter = null)
        {
            if (!userCausedAction)
            {
                tcs.TrySetResult(MoreOptionsResult.FromSystemDismissed());
            }

            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void SetupEntries(IEnumerable<MoreOptionsEntry> entries)
        {
            // Clearing and refilling keeps the same bound collection instance instead of replacing
            // it.
            Entries.Clear();
            foreach (var entry in entries)
            {
                Entries.Add(new MoreOptionsEntryViewModel(entry));
            }
        }

        private void ChangeCanExecute(bool enable)
        {
            canExecute = enable;
            TappedCommand.ChangeCanExecute();
        }

        private async Task OnTappedCommand(MoreOptionsEntryViewModel model)
        {
            // Commands stay disabled after a tap, because the task completes only once and the
            // popup is being closed.
            ChangeCanExecute(false);
            userCausedAction = true;
            try
            {
                // Popups are cleared before the entry's action runs, so the action starts with no
                // option popup showing.
                await popupNavigation.ClearAllPopups();
            }
            catch
            {
            }
            try
            {
                // Exceptions from the entry's action are ignored, and the tapped result is still
                // reported below.
                await model.MoreOptionsEntry.OnTappedAsync();
            }
            catch (System.Exception)
            {
            }
            tcs.TrySetResult(MoreOptionsResult.FromUserTapped(model.MoreOptionsEntry));
        }
        private async Task OnBackCommand()
        {
            ChangeCanExecute(false);
            userCausedAction = true;
            try
            {
                await popupNavigation.ClearAllPopups();
            }
            catch
            {
            }
            tcs.TrySetResult(MoreOptionsResult.FromUserClosed());
        }

        public ObservableCollection<MoreOptionsEntryViewModel> Entries { get; } = new ObservableCollection<MoreOptionsEntryViewModel>();
        public Command<MoreOptionsEntryViewModel> TappedCommand { get; }
        public Command BackCommand { get; }

        bool canExecute = true;
    }
}
