/*
 * Drives the screen that lists nearby wireless relays and opens one for configuration. A rescan
 * first checks that Bluetooth is on, then lists the available relays. It labels each relay with an
 * owner found by matching Bluetooth addresses in the stored medical device descriptors of the main
 * user and the managed users. When a check fails, troubleshooting messages are shown instead. Next
 * opens the selected relay, reads its processor and streaming information, and then either pushes
 * the configuration page or shows a mapped error dialog. All three commands share one can-execute
 * flag that is switched off while an operation runs, and a shared cancellation source lets
 * disposal abort a pending open.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views.AudioLinkConfiguration;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Finetuner.ViewModels.AudioLinkConfiguration
{
    public class AudioLinkScanningViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Scanning hardware task object
        /// </summary>
        private Task scanningTask;

        /// <summary>
        /// The bluetooth availability service
        /// </summary>
        private readonly IBluetoothAvailabilityService bluetoothAvailabilityService;

        /// <summary>
        /// Listing of available audio links
        /// </summary>
        public ObservableCollection<SelectableAudioLink> SelectableAudioLinks { get; } =
            new ObservableCollection<SelectableAudioLink>();

        /// <summary>
        /// Listing of all available troubleshooting messages.
        /// </summary>
        public ObservableCollection<ScanningTroubleshootMessage> SystemTroubleshootMessages { get; } =
            new ObservableCollection<ScanningTroubleshootMessage>();

        /// <summary>
        /// Indicates whether or not commands can execute.
        /// </summary>
        private bool commandsCanExecute = true;

        /// <summary>
        /// The device selected on the scanning UI
        /// </summary>
        private SelectableAudioLink selectedDevice;

        /// <summary>
        /// Indicates whether or not processors listing should be shown on the screen.
        /// </summary>
        private bool isProcessorsListVisible = true;

        /// <summary>
        /// Indicates whether or not troubleshooting messages listing should be shown on the screen.
        /// </summary>
        private bool isSystemTroubleshootVisible;

        /// <summary>
        /// Indicates whether or not rescan option should be shown on the screen.
        /// </summary>
        private bool isRescanVisible = false;

        /// <summary>
        /// Cancels the reading of the wireless relay
        /// </summary>
        private CancellationTokenSource cancelReadingWirelessRelay;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bluetoothAvailabilityService"></param>
        public AudioLinkScanningViewModel(IBluetoothAvailabilityService bluetoothAvailabilityService)
        {
            // A null service throws here, so the awaits on it later need no null checks.
            this.bluetoothAvailabilityService = bluetoothAvailabilityService ??
                                                throw new ArgumentNullException(nameof(bluetoothAvailabilityService));
            Title = Resource.AppResource.ConnectivityOptions_SelectAudioLink_txt;
            // All three commands read the same commandsCanExecute flag, so one call to
            // ChangeCommandsCanExecute enables or disables them together.
            NextCommand = new Command(async () => await OnNext(), () => commandsCanExecute);
            RescanCommand = new Command(async () => await OnRescan(), () => commandsCanExecute);
            TappedCommand = new Command<SelectableAudioLink>(OnDeviceTapped, _ => commandsCanExecute);
            Analytics.TrackEvent("ConfigurationPageOpened");
        }

        /// <summary>
        /// Changes the commands' can execute state.
        /// </summary>
        /// <param name="value"></param>
        private void ChangeCommandsCanExecute(bool value)
        {
            // The casts rely on each command being built as a Xamarin.Forms Command in the
            // constructor. ChangeCanExecute makes bound controls query the flag again.
            commandsCanExecute = value;
            ((Command)NextCommand).ChangeCanExecute();
            ((Command)RescanCommand).ChangeCanExecute();
            ((Command)TappedCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Command for performing re-scan
        /// </summary>
        public ICommand RescanCommand { get; }

        /// <summary>
        /// Re scans the available AL.
        /// </summary>
        /// <returns></returns>
        public async Task OnRescan()
        {
            // The screen stays busy and the commands stay disabled for the whole scan, so another
            // rescan or Next cannot start while the lists are rebuilt.
            IsBusy = true;
            ChangeCommandsCanExecute(false);
            // resets the system troubleshoot messages.
            SystemTroubleshootMessages.Clear();
            IsSystemTroubleshootVisible = false;

            // This early exit leaves the previous relay list and selection untouched and changes
            // only the troubleshooting list. Making that list visible also shows the rescan option
            // through the property chain below.
            if (!await bluetoothAvailabilityService.IsBluetoothOn())
            {
                SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage
                {
                    MessageTitle = Resource.AppResource.General_NoBluetooth_error,
                    MessageDescription = Resource.AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt
                });
                IsBusy = false;
                ChangeCommandsCanExecute(true);
                IsSystemTroubleshootVisible = true;
                return;
            }


            // ToList reads the service result once, so Any and the later loop work on the same
            // snapshot.
            var wirelessRelays = (await bluetoothAvailabilityService.GetAvailableWirelessRelays()).ToList();
            if (!wirelessRelays.Any())
            {
                // Only Android and iOS add a message. On any other platform the troubleshooting
                // area is shown with no entries.
                if (Device.RuntimePlatform == Device.Android)
                {
                    SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage
                    {
                        MessageTitle = Resource.AppResource.General_NoAudioLinkPaired_error,
                        MessageDescription = Resource.AppResource.General_NoAudioLinkPairedPair_error
                    });
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage
                    {
                        MessageTitle = Resource.AppResource.General_NoAudioLinkConnected_error,
                        MessageDescription = Resource.AppResource.General_NoAudioLinkConnectedConnect_error
                    });
                }

                IsBusy = false;
                ChangeCommandsCanExecute(true);
                IsSystemTroubleshootVisible = true;
                return;
            }

            // Selection and list are cleared only after relays were found, so a scan that fails
            // earlier keeps what was shown before.
            SelectedDevice = null;
            SelectableAudioLinks.Clear();

            var mappingOwnerToAudioLink = new Dictionary<string, string>();
            // This builds one flat list of processors: the main user's devices plus every managed
            // user's devices, in that order.
            var mainUser = Settings.MainUser;
            var processors = mainUser.MedicalDevices.ToList();
            if (mainUser.ManagedUsers.Any())
            {
                foreach (var managedUser in mainUser.ManagedUsers)
                {
                    processors.AddRange(managedUser.MedicalDevices);
                }
            }


            foreach (var processor in processors)
            {
                // An entry without a descriptor or an owner cannot be mapped, so it is skipped.
                if (processor.Descriptor == null || processor.Owner == null)
                {
                    continue;
                }

                // A descriptor that fails to deserialize or convert is skipped silently, so one
                // bad entry does not abort the scan.
                try
                {
                    var processorDescriptor = MedicalDeviceDescriptor.Deserialize(processor.Descriptor);
                    if (processorDescriptor.DeviceCode != DeviceCode.WirelessRelay)
                    {
                        continue;
                    }

                    var wirelessRelayProcessorDeviceDescriptor =
                        new WirelessRelayProcessorDeviceDescriptor(processorDescriptor);
                    // The map is keyed by the relay's Bluetooth address. If two processors carry
                    // the same address, the later one in the list overwrites the owner.
                    mappingOwnerToAudioLink[wirelessRelayProcessorDeviceDescriptor.WirelessRelayBluetoothAddress] = processor.Owner;
                }
                catch (Exception)
                {
                }
            }

            foreach (var wirelessRelay in wirelessRelays)
            {

                // OwnerName comes from matching the relay's UniqueAddress against the Bluetooth
                // address keys. For example, a relay that is not stored for any user gets an empty
                // owner name.
                SelectableAudioLinks.Add(new SelectableAudioLink
                {
                    Endpoint = wirelessRelay,
                    Id = wirelessRelay.UniqueAddress,
                    DisplayName = wirelessRelay.DisplayName,
                    OwnerName = mappingOwnerToAudioLink.TryGetValue(wirelessRelay.UniqueAddress, out var owner)
                        ? owner
                        : string.Empty,
                });
            }

            // Preselects the first available audio link.
            SelectedDevice = SelectableAudioLinks.FirstOrDefault();
            // Setting the item's own flag, as OnDeviceTapped does, keeps SelectedDevice and
            // IsSelected in step.
            if (SelectedDevice != null) SelectedDevice.IsSelected = true;


            // Unlike the early exits, this path leaves the troubleshooting area hidden, which also
            // keeps the rescan option hidden.
            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }


        public ICommand NextCommand { get; }

        /// <summary>
        /// Open the connection with the scanned wireless relay.
        /// </summary>
        /// <returns></returns>
        private async Task OnNext()
        {
            // With no selection, the command does nothing and the commands stay enabled.
            if (SelectedDevice == null) return;
            ChangeCommandsCanExecute(false);
            IsBusy = true;
            // A fresh source is made for each attempt. CancelPendingOperations cancels whichever
            // source is current, which aborts the Open call below.
            cancelReadingWirelessRelay = new CancellationTokenSource();

            // These are created before the try so the configuration page can receive them after
            // the relay connection has been closed.
            WirelessRelayStreamingInformation streamingSettings = new WirelessRelayStreamingInformation();
            WirelessRelayProcessorsInformation processorsInformation = new WirelessRelayProcessorsInformation();

            bool readSuccessful = false;
            bool operationCancelled = false;
            Exception exception = null;
            try
            {
                // The using block closes the relay connection on every path, before any dialog or
                // navigation happens.
                using (var wirelessRelay = new WirelessRelay(App.Services))
                {
                    // Only Open receives the token; the two reads below run without it.
                    await wirelessRelay.Open(SelectedDevice.Endpoint, AuthDeviceType.UserApp, cancelReadingWirelessRelay.Token);
                    await wirelessRelay.ReadData(processorsInformation);
                    await wirelessRelay.ReadData(streamingSettings);

                    // A relay with neither side paired counts as a failure. It is not a
                    // WirelessRelayOpenException, so its localized message becomes the dialog text
                    // unchanged.
                    if (!processorsInformation.LeftProcessorPaired && !processorsInformation.RightProcessorPaired)
                        throw new InvalidOperationException(Resource.AppResource.General_AudioLinkNoProcessorPaired_error);

                    readSuccessful = true;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is not treated as an error: no dialog is shown, and the commands
                // are re-enabled below.
                operationCancelled = true;
            }
            catch (Exception e)
            {
                exception = e;
            }
            finally
            {
                IsBusy = false;
            }

            if (operationCancelled)
            {
                ChangeCommandsCanExecute(true);
                IsBusy = false;
                return;
            }

            // Here exception is never null, because readSuccessful stays false only when an
            // exception other than cancellation was caught.
            if (!readSuccessful)
            {
                var errorMessage = exception.Message;
                // Open failure codes map to localized messages. A code not listed here keeps the
                // exception's own message.
                if (exception is WirelessRelayOpenException wroe)
                {
                    switch (wroe.ErrorCode)
                    {
                        case WirelessRelayOpenFailureErrorCode.FailedToOpenUnderlyingConnection:
                            errorMessage = Resource.AppResource.General_ConnectionFailed_Instruction_error;
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToRetrieveDeviceInformation:
                            // The placeholder in the format string receives the AudioLink display
                            // name from the resources.
                            errorMessage = string.Format(Resource.AppResource.ConnectivityOptions_ConfigurationFailedAlreadyInUse_error,
                                Resource.CompanyResources.Company_Name_AudioLink);
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToCommunicate:
                            errorMessage = string.Format(Resource.AppResource.ConnectivityOptions_ConfigurationFailedRestart_error,
                                Resource.CompanyResources.Company_Name_AudioLink);
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToAuthenticate:
                            errorMessage = Resource.AppResource.General_ConnectionFailed_Instruction_error;
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToRetrieveKey:
                            errorMessage = Resource.AppResource.General_ConnectInternet_error;
                            break;
                    }
                }

                // The dialog is awaited, so the commands stay disabled until the user dismisses
                // it.
                await DisplayDialog.Invoke("error.png",Resource.CompanyResources.Company_Name_AudioLink, errorMessage,
                    Resource.AppResource.General_OK_btn, null);
            }
            else
            {
                // The endpoint and both read results are passed on, so the next page starts from
                // the data read here without reading the relay again.
                await PushView.Invoke(
                    new AudioLinkConfigurationPage(SelectedDevice.Endpoint, processorsInformation, streamingSettings),
                    new Services.Navigation.ViewTransitionArgs(false, true));
            }

            // Both branches reach this point, and only after the dialog or the page push has
            // finished.
            IsBusy = false;
            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// Command for tapping a device on the UI.
        /// </summary>
        public ICommand TappedCommand { get; }

        /// <summary>
        /// Marks a device as selected and marks the others as not selected.
        /// </summary>
        /// <param name="selectedDev"></param>
        private void OnDeviceTapped(SelectableAudioLink selectedDev)
        {
            // IsSelected is set by reference comparison, so exactly one item is marked. No item is
            // marked if null or an item from outside the list is tapped.
            SelectedDevice = selectedDev;
            foreach (var selectAble in SelectableAudioLinks)
            {
                selectAble.IsSelected = selectedDev == selectAble;
            }
        }

        /// <summary>
        /// The device selected on the scanning UI
        /// </summary>
        public SelectableAudioLink SelectedDevice
        {
            get => selectedDevice;
            set => SetObservableProperty(ref selectedDevice, value);
        }

        /// <summary>
        /// Indicates whether or not processors listing should be shown on the screen.
        /// </summary>
        public bool IsProcessorsListVisible
        {
            get => isProcessorsListVisible;
            set
            {
                // Setting this sets the troubleshooting flag to the opposite value, and that in
                // turn sets IsRescanVisible, so the three flags move as a chain.
                SetObservableProperty(ref isProcessorsListVisible, value);
                IsSystemTroubleshootVisible = !value;
            }
        }

        /// <summary>
        /// Indicates whether or not troubleshooting messages listing should be shown on the screen.
        /// </summary>
        public bool IsSystemTroubleshootVisible
        {
            get => isSystemTroubleshootVisible;
            set
            {
                SetObservableProperty(ref isSystemTroubleshootVisible, value);
                // The rescan option is visible exactly when the troubleshooting list is.
                IsRescanVisible = value;
            }
        }

        /// <summary>
        /// Indicates whether or not rescan option should be shown on the screen.
        /// </summary>
        public bool IsRescanVisible
        {
            get => isRescanVisible;
            set => SetObservableProperty(ref isRescanVisible, value);
        }

        /// <summary>
        /// Each step is wrapped on its own so that an exception from Cancel, such as on an already
        /// disposed source, does not skip Dispose or reach the caller. OnNext always assigns a new
        /// source, so a disposed one is not used again there.
        /// </summary>
        public void CancelPendingOperations()
        {
            try
            {
                cancelReadingWirelessRelay?.Cancel();
            }
            catch (Exception)
            {
                // ignored
            }

            try
            {
                cancelReadingWirelessRelay?.Dispose();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// The flag turns repeated calls into no-ops. A false argument only marks the object as
        /// disposed and does not cancel anything.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposed)
                return;
            disposed = true;

            if (!disposing)
                return;
            CancelPendingOperations();
        }
        private bool disposed;

        /// <summary>
        /// Disposing cancels any Open that is still pending in OnNext.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
