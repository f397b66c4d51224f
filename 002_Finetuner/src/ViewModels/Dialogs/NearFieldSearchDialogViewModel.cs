/*
 * Backs a popup that runs a near-field search for one device and shows the search progress, signal
 * strength and sample count. The constructor subscribes to search progress and Bluetooth adapter
 * changes, and to location broadcasts when that service is given. Each subscription removes the
 * handler first, so it is attached only once. InitializeAsync starts the search. A start failure,
 * Bluetooth not being On, or disabled location clears all popups and shows an error dialog.
 * CancelPendingOperations detaches those handlers and stops the search.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Finetuner.Abstractions;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Services.Hardware.NearFieldSearch;
using Finetuner.Services.Navigation;

using Welsarex.Core.Data;

using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;

namespace Finetuner.ViewModels.Dialogs
{
    public class NearFieldSearchDialogViewModel : BaseModel
    {
        public NearFieldSearchDialogViewModel(
            IPopupNavigation popupNavigation,
            string userPicture,
            MedicalDevice processor,
            INearFieldSearchService nearFieldSearchService,
            IBluetoothAvailabilityService bluetoothAvailabilityService,
            ILocationBroadcastsReceiverService locationBroadcastsReceiverService = null)
        {
            // The three services and the processor are required and throw if null. The location
            // service is optional.
            this.popupNavigation = popupNavigation ?? throw new ArgumentNullException(nameof(popupNavigation), "Popup navigation service instance missing.");
            this.nearFieldSearchService = nearFieldSearchService ?? throw new ArgumentNullException(nameof(nearFieldSearchService), "Near field service missing.");
            this.bluetoothAvailabilityService = bluetoothAvailabilityService ?? throw new ArgumentNullException(nameof(bluetoothAvailabilityService), "Bluetooth availability service missing");
            this.locationBroadcastsReceiverService = locationBroadcastsReceiverService;
            Processor = processor ?? throw new ArgumentNullException(nameof(processor), "Processor object missing.");
            UserPicture = userPicture;

            // Safe to read here because processor was null-checked just above.
            DevicePicture = processor.Icon;

            // Removing before adding keeps one subscription even if the same handler was already
            // attached. Removing a handler that is not attached does nothing.
            nearFieldSearchService.ProgressChanged -= OnProgressChanged;
            nearFieldSearchService.ProgressChanged += OnProgressChanged;

            bluetoothAvailabilityService.AdapterStateChanged -= OnBluetoothStateChanged;
            bluetoothAvailabilityService.AdapterStateChanged += OnBluetoothStateChanged;

            CloseDialogCommand = new Command(async () => await OnCloseDialogCommand(), () => canCloseDialog);

            if (locationBroadcastsReceiverService != null)
            {
                locationBroadcastsReceiverService.LocationBrodcastReceived -= OnLocationBrodcastReceived;
                locationBroadcastsReceiverService.LocationBrodcastReceived += OnLocationBrodcastReceived;
            }
        }

        private async void OnLocationBrodcastReceived(object sender, LocationBroadcastReceiverEventArgs eventArgs)
        {
            // Only a report of disabled location ends the dialog. Broadcasts that report location
            // enabled are ignored.
            if (!eventArgs.IsLocationEnabled)
                await RemoveCurrentDialogAndShowErrorMsg(AppResource.General_Error_error, AppResource.DeviceFinderPage_LocationServicePhone_error);
        }
        private async void OnBluetoothStateChanged(object sender, BluetoothAdapterStateEventArgs e)
        {
            // Any adapter state other than On closes the dialog and shows the Bluetooth message.
            if (e.BluetoothAdapterState == BluetoothAdapterState.On)
                return;

            await RemoveCurrentDialogAndShowErrorMsg(AppResource.General_Error_error, AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt);
        }
        /// <summary>
        /// This uses the shared PopupNavigation.Instance rather than the injected service, which
        /// lets it be static. It passes a null page to the dialog helper.
        /// </summary>
        private static async Task RemoveCurrentDialogAndShowErrorMsg(string errorMsgTitle, string errorMsgDescription)
        {
            await PopupNavigation.Instance.ClearAllPopups();

            await NavigationExtension.DisplayDialog(
                page: null,
                imagePath: "error.png",
                title: errorMsgTitle,
                message: errorMsgDescription,
                cancel: AppResource.General_OK_btn);
        }
        private void OnProgressChanged(object sender, NearFieldSearchEventArgs nearFieldSearchEventArgs)
        {
            // Values are copied straight from the event. Each setter raises a change notification
            // through SetField, so the view updates as samples arrive.
            Progress = nearFieldSearchEventArgs.NormalizedValue;
            Rssi = nearFieldSearchEventArgs.Rssi;
            NumberOfRssiSamples = nearFieldSearchEventArgs.RssiSamples;
        }

        public async Task InitializeAsync()
        {
            // Set before starting, so the loaded state shows even if the start fails.
            IsDialogLoaded = true;

            try
            {
                // Any exception from starting is reported with the turn-on-Bluetooth message,
                // whatever its cause.
                await nearFieldSearchService.Start(processor);
            }
            catch (Exception)
            {
                await PopupNavigation.Instance.ClearAllPopups();

                await NavigationExtension.DisplayDialog(
                   page: null,
                   imagePath: "error.png",
                   title: AppResource.General_ConnectionFailed_error,
                   message: AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt,
                   cancel: AppResource.General_OK_btn);
            }
        }

        public ICommand CloseDialogCommand { get; }
        private async Task OnCloseDialogCommand()
        {
            // Blocks repeated taps while popups are being cleared.
            ChangeCanExecute(false);

            await popupNavigation.ClearAllPopups();

            ChangeCanExecute(true);
        }

        public bool IsDialogLoaded
        {
            get => isDialogLoaded;
            set => SetField(ref isDialogLoaded, value);
        }
        public double Progress
        {
            get => progress;
            set => SetField(ref progress, value);
        }
        public int Rssi
        {
            get => rssi;
            set => SetField(ref rssi, value);
        }
        public int NumberOfRssiSamples
        {
            get => numberOfRssiSamples;
            set => SetField(ref numberOfRssiSamples, value);
        }
        public MedicalDevice Processor
        {
            get => processor;
            set => SetField(ref processor, value);
        }
        public string UserPicture
        {
            get => userPicture;
            set => SetField(ref userPicture, value);
        }
        public string DevicePicture
        {
            get => devicePicture;
            set => SetField(ref devicePicture, value);
        }

        private void ChangeCanExecute(bool value)
        {
            canCloseDialog = value;
            ((Command)CloseDialogCommand).ChangeCanExecute();
        }

        public async Task CancelPendingOperations()
        {
            // Handlers are detached before stopping, so no progress or error handler runs during
            // or after Stop. Errors from Stop are ignored.
            nearFieldSearchService.ProgressChanged -= OnProgressChanged;
            bluetoothAvailabilityService.AdapterStateChanged -= OnBluetoothStateChanged;

            try
            {
                await nearFieldSearchService.Stop();
            }
            catch (Exception)
            {
            }

            if (locationBroadcastsReceiverService != null)
            {
                // Mirrors the constructor, which only subscribed when a location service was
                // provided.
                locationBroadcastsReceiverService.LocationBrodcastReceived -= OnLocationBrodcastReceived;
            }
        }

        private readonly IPopupNavigation popupNavigation;
        private readonly INearFieldSearchService nearFieldSearchService;
        private readonly IBluetoothAvailabilityService bluetoothAvailabilityService;

        private readonly ILocationBroadcastsReceiverService locationBroadcastsReceiverService;

        bool canCloseDialog = true;
        bool isDialogLoaded;
        double progress;
        int rssi;
        int numberOfRssiSamples;
        MedicalDevice processor;
        string userPicture;
        string devicePicture;
    }
}
