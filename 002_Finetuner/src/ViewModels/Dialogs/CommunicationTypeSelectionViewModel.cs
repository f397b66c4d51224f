/*
 * Drives a popup where the user picks one of two communication options and confirms or cancels,
 * reporting the outcome through Task rather than a return value. Tapping an option selects it
 * exclusively and unlocks the primary command. Primary completes Task with the mapped choice,
 * secondary with Cancelled, and UnloadAsync with Dismissed. Because completion uses TrySetResult,
 * whichever of these runs first fixes the result and later ones are ignored.
 */
using Finetuner.Services.Navigation;
using Finetuner.Views.Dialogs.CommunicationTypeSelection;
using Welsarex.Core.Data;
using Rg.Plugins.Popup.Contracts;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Dialogs
{
    public class CommunicationTypeSelectionViewModel : BaseModel
    {
        private readonly IPopupNavigation popupNavigation;

        /// <summary>
        /// Kept mutually exclusive by the tap handlers; both are false until the first tap.
        /// </summary>
        private bool bluetoothSelected;
        private bool bleSelected;
        private bool canExecute = true;
        /// <summary>
        /// Starts false so confirming is impossible until an option has been tapped.
        /// </summary>
        private bool canPrimaryExecute = false;

        /// <summary>
        /// Awaited by the caller; completes exactly once.
        /// </summary>
        public Task<CommunicationTypeSelectionDialogResult> Task { get => tcs.Task; }
        private readonly TaskCompletionSource<CommunicationTypeSelectionDialogResult> tcs
            = new TaskCompletionSource<CommunicationTypeSelectionDialogResult>();
        
        public bool BluetoothSelected { get => bluetoothSelected; private set => SetField(ref bluetoothSelected, value); }
        public bool BleSelected { get => bleSelected; private set => SetField(ref bleSelected, value); }

        public Command PrimaryCommand { get; }
        public Command SecondaryCommand { get; }
        public Command FirstOptionTappedCommand { get; }
        public Command SecondOptionTappedCommand { get; }

        public CommunicationTypeSelectionViewModel(IPopupNavigation popupNavigation)
        {
            this.popupNavigation = popupNavigation;

            PrimaryCommand = new Command(OnPrimaryCommand, _ => canPrimaryExecute && canExecute);
            SecondaryCommand = new Command(OnSecondaryCommand, _ => canExecute);
            FirstOptionTappedCommand = new Command(OnFirstOptionTappedCommand, _ => canExecute);
            SecondOptionTappedCommand = new Command(OnSecondOptionTappedCommand, _ => canExecute);
        }
        public Task UnloadAsync()
        {
            // Completes with Dismissed only if no button has already set a result. If the user
            // pressed Primary and the popup then unloads, Task keeps the earlier choice.
            return System.Threading.Tasks.Task.Run(() => tcs.TrySetResult(
                CommunicationTypeSelectionDialogResult.Dismissed));
        }

        private async void OnPrimaryCommand(object obj)
        {
            ChangeCanExecute(false);

            // The first option maps to WirelessRelay and anything else to BluetoothLe; since
            // primary is disabled until a tap, one of the two options is always selected here.
            tcs.TrySetResult(BluetoothSelected ? CommunicationTypeSelectionDialogResult.WirelessRelay 
                : CommunicationTypeSelectionDialogResult.BluetoothLe);
            // The result is set before the popups close, so an awaiting caller may resume before
            // the popup disappears.
            await popupNavigation.ClearAllPopups();

            ChangeCanExecute(true);
        }

        private async void OnSecondaryCommand(object obj)
        {
            ChangeCanExecute(false);

            tcs.TrySetResult(CommunicationTypeSelectionDialogResult.Cancelled);
            await popupNavigation.ClearAllPopups();

            ChangeCanExecute(true);
        }

        private void OnFirstOptionTappedCommand(object obj)
        {
            // Repeated taps on the already selected option do nothing.
            if (!bluetoothSelected)
            {
                ChangeCanPrimaryExecute(true);
                BluetoothSelected = true;
                BleSelected = false;
            }
        }

        private void OnSecondOptionTappedCommand(object obj)
        {
            if (!bleSelected)
            {
                ChangeCanPrimaryExecute(true);
                BleSelected = true;
                BluetoothSelected = false;
            }
        }

        /// <summary>
        /// Refreshes only the primary and secondary commands, not the option-tap commands.
        /// </summary>
        private void ChangeCanExecute(bool enable)
        {
            canExecute = enable;

            PrimaryCommand.ChangeCanExecute();
            SecondaryCommand.ChangeCanExecute();
        }

        private void ChangeCanPrimaryExecute(bool enable)
        {
            canPrimaryExecute = enable;

            PrimaryCommand.ChangeCanExecute();
        }
    }
}
