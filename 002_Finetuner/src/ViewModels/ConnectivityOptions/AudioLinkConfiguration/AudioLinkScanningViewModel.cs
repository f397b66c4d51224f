/*
 * Lists the wireless relays the phone can currently reach and labels each with an owner name. The
 * owner comes from a matching relay entry in the main user's or managed users' device lists.
 * LoadAsync runs the first scan, and while a scan or read runs IsBusy is set and all three
 * commands are disabled through one shared flag. Next opens the chosen relay, reads its processor
 * and streaming information, and on success pushes the configuration page with that data.
 * UnloadAsync and Dispose cancel a pending open through the stored CancellationTokenSource, and
 * troubleshooting messages replace the list when Bluetooth is off or no relay is found.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Services.Navigation;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views.AudioLinkConfiguration;
using Welsarex.Priririo.Finetuner.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
using Xamarin.Forms;

namespace Finetuner.ViewModels.ConnectivityOptions.AudioLinkConfiguration
{
    public class AudioLinkScanningViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// One entry per relay found by the last successful scan; whether it is empty also decides
        /// if OnRescan does any work.
        /// </summary>
        public ObservableCollection<SelectableAudioLink> SelectableAudioLinks { get; } 
            = new ObservableCollection<SelectableAudioLink>();
        
        /// <summary>
        /// Filled only when a scan finds Bluetooth off or no relay, and cleared at the start of
        /// each scan.
        /// </summary>
        public ObservableCollection<ScanningTroubleshootMessage> SystemTroubleshootMessages { get; }
            = new ObservableCollection<ScanningTroubleshootMessage>();

        private bool isProcessorsListVisible = true;

        private readonly IBluetoothAvailabilityService bluetoothAvailabilityService;
        /// <summary>
        /// Created anew by each Next and stored so CancelPendingOperations can cancel and dispose
        /// it.
        /// </summary>
        private CancellationTokenSource cancelReadingWirelessRelay;

        /// <summary>
        /// Starts busy with every command disabled until the scan started by LoadAsync finishes;
        /// the analytics service is used here only and not stored.
        /// </summary>
        public AudioLinkScanningViewModel(
            IBluetoothAvailabilityService bluetoothAvailabilityService,
            IAnalyticsService analyticsService)
        {
            this.bluetoothAvailabilityService = bluetoothAvailabilityService ?? throw new ArgumentNullException(nameof(bluetoothAvailabilityService));

            Title = AppResource.ConnectivityOptions_SelectAudioLink_txt;

            NextCommand = new Command(async () => await OnNext(), () => commandsCanExecute);
            RescanCommand = new Command(async () => await OnRescan(), () => commandsCanExecute);
            TappedCommand = new Command<SelectableAudioLink>(OnDeviceTapped, _ => commandsCanExecute);

            analyticsService.TrackEvent("ConfigurationPageOpened", null);
            IsBusy = true;
            ChangeCommandsCanExecute(false);
        }

        /// <summary>
        /// The first scan runs after base loading completes, not in the constructor.
        /// </summary>
        public override async Task LoadAsync(object parameter = null)
        {
            await base.LoadAsync(parameter);
            await OnRescan();
        }

        /// <summary>
        /// Leaving the page cancels a relay open that Next may still be waiting on.
        /// </summary>
        public override async Task UnloadAsync(object parameter = null)
        {
            await base.UnloadAsync(parameter);
            CancelPendingOperations();
        }
        
        /// <summary>
        /// Starts false to match the disabled state set in the constructor.
        /// </summary>
        private bool commandsCanExecute = false;

        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)NextCommand).ChangeCanExecute();
            ((Command)RescanCommand).ChangeCanExecute();
            ((Command)TappedCommand).ChangeCanExecute();
        }
        
        public ICommand RescanCommand { get; }

        public async Task OnRescan()
        {
            // Returns at once if any relay is already listed, so the scan only does work after an
            // empty or failed scan; the list is cleared further down, only after Bluetooth and
            // relay checks pass.
            if (SelectableAudioLinks.Any()) return;

            IsBusy = true;
            ChangeCommandsCanExecute(false);

            // A fixed one-second wait before each scan, with the busy state already shown.
            await Task.Delay(1000);
            
            // Clearing and hiding old messages also hides Rescan, because
            // IsSystemTroubleshootVisible drives IsRescanVisible.
            SystemTroubleshootMessages.Clear();
            IsSystemTroubleshootVisible = false;
            
            // With Bluetooth off, the scan stops with one message and Rescan shown; the relay list
            // is left untouched.
            if (!await bluetoothAvailabilityService.IsBluetoothOn())
            {
                SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage
                {
                    MessageTitle = AppResource.General_NoBluetooth_error,
                    MessageDescription = AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt
                });
                ChangeCommandsCanExecute(true);
                IsBusy = false;
                IsSystemTroubleshootVisible = true;
                return;
            }

            var wirelessRelays = (await bluetoothAvailabilityService.GetAvailableWirelessRelays()).ToList();

            // With no relay found, the wording depends on platform: Android asks to pair and iOS
            // asks to connect. On any other platform the troubleshoot area is shown with no
            // message in it.
            if (!wirelessRelays.Any())
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage
                    {
                        MessageTitle = AppResource.General_NoAudioLinkPaired_error,
                        MessageDescription = AppResource.General_NoAudioLinkPairedPair_error
                    });
                }
                else if (Device.RuntimePlatform == Device.iOS)
                {
                    SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage
                    {
                        MessageTitle = AppResource.General_NoAudioLinkConnected_error,
                        MessageDescription = AppResource.General_NoAudioLinkConnectedConnect_error
                    });
                }
                
                ChangeCommandsCanExecute(true);
                IsBusy = false;
                IsSystemTroubleshootVisible = true;
                return;
            }

            SelectedDevice = null;
            SelectableAudioLinks.Clear();

            // Maps a relay's Bluetooth address to an owner name. Main user devices come first,
            // then each managed user's, and a later entry with the same address overwrites the
            // earlier owner.
            var mappingOwnerToAudioLink = new Dictionary<string, string>();
            
            var mainUser = Settings.MainUser;

            var processors = mainUser.MedicalDevices.ToList();
            
            if (mainUser.ManagedUsers.Any())
            {
                foreach (var managedUser in mainUser.ManagedUsers)
                {
                    processors.AddRange(managedUser.MedicalDevices.ToList());
                }
            }
            
            foreach (var processor in processors)
            {
                // Devices missing a descriptor or an owner are skipped.
                if (processor.Descriptor == null || processor.Owner == null)
                { }
                else
                {
                    try
                    {
                        // Only descriptors whose device code is WirelessRelay add a mapping; a
                        // descriptor that fails to parse is skipped without stopping the scan.
                        var processorDescriptor = MedicalDeviceDescriptor.Deserialize(processor.Descriptor);
                        switch (processorDescriptor.DeviceCode)
                        {
                            case DeviceCode.WirelessRelay:
                                var wirelessRelayProcessorDeviceDescriptor =
                                    new WirelessRelayProcessorDeviceDescriptor(processorDescriptor);
                                mappingOwnerToAudioLink[wirelessRelayProcessorDeviceDescriptor.WirelessRelayBluetoothAddress] = processor.Owner;
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        //Continue in case of a descriptor parsing error...
                    }
                }
            }

            // Each relay's UniqueAddress is looked up with the dictionary's default string
            // comparison; no match gives an empty OwnerName.
            foreach (var wirelessRelay in wirelessRelays)
            {
                SelectableAudioLinks.Add(new SelectableAudioLink
                {
                    Endpoint = wirelessRelay,
                    Id = wirelessRelay.UniqueAddress,
                    DisplayName = wirelessRelay.DisplayName,
                    OwnerName = mappingOwnerToAudioLink.TryGetValue(wirelessRelay.UniqueAddress, out var owner) ? owner : string.Empty
                });
            }

            // The first relay is preselected and marked, so Next works without a tap.
            SelectedDevice = SelectableAudioLinks.FirstOrDefault();

            if (SelectedDevice != null)
                SelectedDevice.IsSelected = true;
            
            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }

        public ICommand NextCommand { get; }

        /// <summary>
        /// Needs a selected device; reads everything the configuration page needs before
        /// navigating, so that page opens with current relay data.
        /// </summary>
        private async Task OnNext()
        {
            if (SelectedDevice == null) return;
            
            IsBusy = true;
            ChangeCommandsCanExecute(false);
            
            // Only Open receives this token; the two ReadData calls are not given it.
            cancelReadingWirelessRelay = new CancellationTokenSource();

            var streamingSettings = new WirelessRelayStreamingInformation();
            var processorsInformation = new WirelessRelayProcessorsInformation();

            var readSuccessful = false;
            var operationCancelled = false;
            Exception exception = null;

            try
            {
                using (var wirelessRelay = new WirelessRelay(App.Services))
                {
                    await wirelessRelay.Open(SelectedDevice.Endpoint, AuthDeviceType.Patient, cancelReadingWirelessRelay.Token);
                    // Processor information is read first, then streaming settings; both objects
                    // are filled in place and passed on unchanged to the next page.
                    await wirelessRelay.ReadData(processorsInformation);
                    await wirelessRelay.ReadData(streamingSettings);

                    // A relay with neither processor paired is refused; this exception's localized
                    // Message is what the error dialog shows.
                    if (!processorsInformation.LeftProcessorPaired && !processorsInformation.RightProcessorPaired)
                        throw new InvalidOperationException(AppResource.General_AudioLinkNoProcessorPaired_error);
                    
                    readSuccessful = true;
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation, for example from unloading the page, ends quietly with no dialog.
                operationCancelled = true;
            }
            catch (Exception ex)
            {
                exception = ex;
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

            if (!readSuccessful)
            {
                // exception is non-null here: readSuccessful stays false only when something was
                // thrown, and the cancelled case has already returned.
                var errorMessage = exception.Message;
                // Same open-error mapping as the configuration page's save; every other exception
                // shows its own Message.
                if (exception is WirelessRelayOpenException wroe)
                {
                    switch (wroe.ErrorCode)
                    {
                        case WirelessRelayOpenFailureErrorCode.FailedToAuthenticate:
                            errorMessage = AppResource.General_ConnectionFailed_Instruction_error;
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToRetrieveDeviceInformation:
                            errorMessage = string.Format(AppResource.ConnectivityOptions_ConfigurationFailedAlreadyInUse_error, Resource.CompanyResources.Company_Name_AudioLink);
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToCommunicate:
                            errorMessage = string.Format(AppResource.ConnectivityOptions_ConfigurationFailedRestart_error, Resource.CompanyResources.Company_Name_AudioLink);
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToOpenUnderlyingConnection:
                            errorMessage = AppResource.General_ConnectionFailed_Instruction_error;
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToRetrieveKey:
                            errorMessage = AppResource.General_ConnectInternet_error;
                            break;
                    }
                }
                await DisplayDialog.Invoke("error.png", Resource.CompanyResources.Company_Name_AudioLink, errorMessage, AppResource.General_OK_btn);
            }
            else
            {
                // Passes the endpoint and both read snapshots to the configuration page, whose
                // view model turns them into editable flags.
                await PushView(new AudioLinkConfigurationPage(SelectedDevice.Endpoint, processorsInformation, streamingSettings), new ViewTransitionArgs(false, true));
            }

            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }

        public ICommand TappedCommand { get; }

        /// <summary>
        /// Marks only the tapped entry as selected, comparing each entry with == against the tapped
        /// one.
        /// </summary>
        private void OnDeviceTapped(SelectableAudioLink selectedDev)
        {
            SelectedDevice = selectedDev;

            foreach (var audioLink in SelectableAudioLinks)
            {
                audioLink.IsSelected = selectedDev == audioLink;
            }
        }

        public SelectableAudioLink SelectedDevice
        {
            get => selectedDevice;
            set => SetObservableProperty(ref selectedDevice, value);
        }

        /// <summary>
        /// Showing the list hides the troubleshoot area and the reverse; through
        /// IsSystemTroubleshootVisible this also sets IsRescanVisible.
        /// </summary>
        public bool IsProcessorsListVisible
        {
            get => isProcessorsListVisible;
            set
            {
                SetObservableProperty(ref isProcessorsListVisible, value);
                IsSystemTroubleshootVisible = !value;
            }
        }
        private bool isSystemTroubleshootVisible = false;
        private SelectableAudioLink selectedDevice;

        /// <summary>
        /// Rescan is visible exactly when troubleshooting is visible.
        /// </summary>
        public bool IsSystemTroubleshootVisible
        {
            get => isSystemTroubleshootVisible;
            set
            {
                SetObservableProperty(ref isSystemTroubleshootVisible, value);
                IsRescanVisible = value;
            }
        }

        private bool isRescanVisible = false;

        public bool IsRescanVisible
        {
            get => isRescanVisible;
            set => SetObservableProperty(ref isRescanVisible, value);
        }

        /// <summary>
        /// Cancel and Dispose each have their own try, so disposal still runs if Cancel throws. A
        /// repeat call on an already disposed source has its ObjectDisposedException swallowed.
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

        private bool disposed;

        /// <summary>
        /// Runs cleanup at most once; disposed is set before the disposing check, so a call with
        /// false also blocks any later cleanup.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposed) return;

            disposed = true;

            if (!disposing) return;
            
            CancelPendingOperations();
        }

        /// <summary>
        /// Public entry point that takes the managed cleanup path.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
