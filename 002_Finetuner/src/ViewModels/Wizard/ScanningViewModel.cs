/*
 * Drives the scanning step of the connection wizard: it finds processors or audio links, lists
 * each one as it is discovered, reads details from connected ones and then moves to the processors
 * page. The scanner is picked once from Settings.IsDemoMode. OnRescan checks internet and
 * Bluetooth, resolves the communication interface and starts scanning with a fresh Progress
 * object. HandleCurrentProgressChange turns scanner messages into list updates, queues reads on
 * Success and, on ScanningAllFinished, awaits them before GoToNextAsync decides whether to
 * advance. One flag gates Next, Cancel and Rescan together.
 */
using Finetuner.Models;
using Finetuner.Views.Wizard;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Finetuner.Helpers;
using static Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.FinetunerMedicalDeviceScanner;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Services.Navigation;
using Rg.Plugins.Popup.Services;
using Finetuner.Resource;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Welsarex.Priririo.Finetuner.Core.Common;
using Finetuner.Views.Dialogs.CommunicationTypeSelection;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Hardware.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.Services.Hardware.Demo;
using Welsarex.Core;

namespace Finetuner.ViewModels.Wizard
{
    public class ScanningViewModel: BaseViewModel
    {
        /// <summary>
        /// Replaced on every rescan; the old instance is unsubscribed first, so messages from a
        /// previous scan no longer reach the handler.
        /// </summary>
        private Progress<FinetunerMedicalDeviceScannerMessage> progress;

        private readonly IFinetunerMedicalDeviceScanner scanner;
        private readonly ICommunicationTypeSelectionDialog communicationTypeSelectionDialog;
        private readonly IBluetoothAvailabilityService bluetoothAvailabilityService;
        private readonly IAnalyticsService analyticsService;

        private bool isSystemTroubleshootVisible;
        /// <summary>
        /// Makes LoadAsync scan only on its first call, so returning to this page does not clear
        /// and rescan the list.
        /// </summary>
        private bool shouldScan = true;
        /// <summary>
        /// Starts false, so all three commands stay disabled until LoadAsync calls RestoreCommands.
        /// </summary>
        private bool commandsCanExecute = false;
        /// <summary>
        /// Combined with commandsCanExecute in the CanExecute of NextCommand. GoToNextAsync sets it
        /// from whether a processor is connected, and OnRescan clears it when its checks fail.
        /// </summary>
        private bool canNext = true;
        /// <summary>
        /// Set on unload; OnRescan checks it after the communication-type dialog returns and stops
        /// if the page is gone.
        /// </summary>
        private bool isViewModelUnloaded=false;
        private bool isProcessorsListVisible = true;
        private bool isRescanVisible = false;
        /// <summary>
        /// Read tasks started on Success messages; ScanningAllFinished awaits them so device
        /// details are complete before GoToNextAsync inspects the list.
        /// </summary>
        private readonly List<Task> pendingReads = new List<Task>();
        public ScanningViewModel(ICommunicationTypeSelectionDialog communicationTypeSelectionDialog,IBluetoothAvailabilityService bluetoothAvailabilityService, IAnalyticsService analyticsService)
        {
            // Throws ArgumentNullException when the dialog or the Bluetooth service is missing.
            this.communicationTypeSelectionDialog = communicationTypeSelectionDialog ?? throw new ArgumentNullException(nameof(ICommunicationTypeSelectionDialog), "Instance cannot be null.");
            this.bluetoothAvailabilityService = bluetoothAvailabilityService ?? throw new ArgumentNullException(nameof(IBluetoothAvailabilityService), "Instance cannot be null.");
            this.analyticsService = analyticsService;

            Title = AppResource.ConnectionWizard_ScanningPage_Scan_txt;
            ScannedMedicalDevices = new ObservableCollection<ScannedMedicalDevice>();
            SystemTroubleshootMessages = new ObservableCollection<ScanningTroubleshootMessage>();
            IsSystemTroubleshootVisible = false;

            CancelCommand = new Command(async () => await OnCancel(), () => commandsCanExecute);
            RescanCommand = new Command(async () => await OnRescan(), () => commandsCanExecute);
            NextCommand = new Command(async () => await OnNext(), () => canNext && commandsCanExecute);
            // Chosen once per view model; switching demo mode later does not change the scanner of
            // an existing instance.
            if (Settings.IsDemoMode)
            {
                scanner = new DemoFinetunerMedicalDeviceScanner(App.DemoServices);
            }
            else
            {
                scanner = new FinetunerMedicalDeviceScanner(App.Services);
            }
            analyticsService.TrackEvent("ConnectionWizardStarted");
            // Busy from construction until a scan result or an error path clears it.
            IsBusy = true;
        }
        public ICommand NextCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand RescanCommand { get; private set; }

        public ObservableCollection<ScannedMedicalDevice> ScannedMedicalDevices { get; }
        public ObservableCollection<ScanningTroubleshootMessage> SystemTroubleshootMessages {get;}

        /// <summary>
        /// The setter keeps the two panels exclusive: showing the list hides troubleshooting, which
        /// in turn hides Rescan, and hiding the list shows both.
        /// </summary>
        public bool IsProcessorsListVisible { get => isProcessorsListVisible; set { SetObservableProperty(ref isProcessorsListVisible, value); IsSystemTroubleshootVisible = !value; } }
        /// <summary>
        /// Rescan visibility follows this value on every set, so a direct IsRescanVisible value is
        /// overwritten whenever this one changes.
        /// </summary>
        public bool IsSystemTroubleshootVisible { get => isSystemTroubleshootVisible; set { SetObservableProperty(ref isSystemTroubleshootVisible, value); IsRescanVisible = value; } }

        public bool IsRescanVisible { get => isRescanVisible; set => SetObservableProperty(ref isRescanVisible, value); }

        /// <summary>
        /// Scan only if not already data scanned (restore navigation)
        /// </summary>
        public async override Task LoadAsync(object parameter = null)
        {
            if (!shouldScan)
                return;

            shouldScan = false;
            // Commands are enabled only briefly, because OnRescan disables them again at once; the
            // scan flow or its error paths enable them later.
            RestoreCommands();

            // OnRescan returns once StartScanning has been called; results arrive later as
            // progress messages.
            await OnRescan();
            await base.LoadAsync(parameter);
        }
        public async override Task UnloadAsync(object parameter = null)
        {
            // Stops and disposes the scanner before setting the flag and clearing popups.
            DisposeScanner();
            isViewModelUnloaded = true;
            // Closes every popup shown through Rg.Plugins.Popup.
            await PopupNavigation.Instance.ClearAllPopups();
            await base.UnloadAsync(parameter);
        }

        /// <summary>
        /// Icon per device status. Canceled has no entry, so looking it up would throw
        /// KeyNotFoundException; only the six device statuses routed to UpdateMedicalDevices are
        /// looked up here.
        /// </summary>
        readonly Dictionary<FinetunerMedicalDeviceScannerStatus, string> scannerStatusToStatusIcon =
            new Dictionary<FinetunerMedicalDeviceScannerStatus, string>()
            {
                {FinetunerMedicalDeviceScannerStatus.Connecting ,"" },
                {FinetunerMedicalDeviceScannerStatus.FailedToConnect ,"error.png" },
                {FinetunerMedicalDeviceScannerStatus.Reading, "" },
                {FinetunerMedicalDeviceScannerStatus.Disconnecting, "" },
                {FinetunerMedicalDeviceScannerStatus.FailedToRead, "error.png" },
                {FinetunerMedicalDeviceScannerStatus.Success, "ok.png" }
            };

        /// <summary>
        /// Reading, Disconnecting and Success already count as Connected; both failures and
        /// Canceled count as NotConnected.
        /// </summary>
        readonly Dictionary<FinetunerMedicalDeviceScannerStatus, ConnectionState> scannerStatusToConnectionState =
            new Dictionary<FinetunerMedicalDeviceScannerStatus, ConnectionState>()
            {
                {FinetunerMedicalDeviceScannerStatus.Connecting ,ConnectionState.Connecting },
                {FinetunerMedicalDeviceScannerStatus.FailedToConnect ,ConnectionState.NotConnected },
                {FinetunerMedicalDeviceScannerStatus.Reading, ConnectionState.Connected },
                {FinetunerMedicalDeviceScannerStatus.Disconnecting, ConnectionState.Connected },
                {FinetunerMedicalDeviceScannerStatus.FailedToRead, ConnectionState.NotConnected },
                {FinetunerMedicalDeviceScannerStatus.Success, ConnectionState.Connected },
                {FinetunerMedicalDeviceScannerStatus.Canceled, ConnectionState.NotConnected }
            };


        /// <summary>
        /// Used when the internet or Bluetooth check fails. It stops and disposes the scanner and
        /// hides the device list, which shows troubleshooting and Rescan, leaving this single
        /// message.
        /// </summary>
        private void SetAndShowErrorMessage(string errorTitle, string errorMessage)
        {
            DisposeScanner();
            IsProcessorsListVisible = false;         
            SystemTroubleshootMessages.Clear();
            SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage
            {
                MessageTitle = errorTitle,
                MessageDescription = errorMessage
            });
        }

        /// <summary>
        /// Stops the scanner, then disposes it if it implements IDisposable; a null scanner is
        /// skipped by the null-conditional call.
        /// </summary>
        public void DisposeScanner()
        {
            scanner?.StopScanning();

            if (scanner is IDisposable disposableScanner)
            {
                disposableScanner.Dispose();
            }
        }

        /// <summary>
        /// Runs after all reads have finished. Next becomes available only when at least one
        /// processor is connected, and Rescan is shown if any device ended NotConnected. The page
        /// advances by itself only when every listed device is Connected and Next is allowed; for
        /// an empty list All is true but no processor is connected, so the page stays.
        /// </summary>
        private async Task GoToNextAsync()
        {
            ChangeCommandsCanExecute(false);

            ChangeCanExecuteNext(AtLeastonOneProcessorAndWirelessRelay());
            // Does not hide Rescan if an earlier step already showed it.
            if (!IsRescanVisible)
                IsRescanVisible = ScannedMedicalDevices.Any(dev => dev.Status == ConnectionState.NotConnected);
            if (ScannedMedicalDevices.All(dev => dev.Status == ConnectionState.Connected) && canNext)
            {
                if (scanner is IDisposable disposableScanner)
                {
                    disposableScanner.Dispose();
                }
                // The list stays on screen for 800 ms with its final statuses before the
                // processors page is pushed.
                await Task.Delay(800);
                // ToList passes a copy of the current entries, so later changes to
                // ScannedMedicalDevices do not alter the list the page received.
                await PushView(new ProcessorsPage(ScannedMedicalDevices.ToList(), Settings.SelectedCommunicationInterface), new ViewTransitionArgs(false, true));
            }
            IsBusy = false;
            // Commands are enabled again whether or not the page advanced.
            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// Checks only for a connected processor; wireless relay devices are not counted.
        /// </summary>
        bool AtLeastonOneProcessorAndWirelessRelay()
        {
            return AtLeastOneConnectedDevice(MedicalDeviceType.Processor);
        }

        private bool AtLeastOneConnectedDevice(MedicalDeviceType type)
        {
           // True when any device is both Connected and of the given type.
           return ScannedMedicalDevices.Where(dev => dev.Status == ConnectionState.Connected).Any(dev=> dev.Type == type);
        }

        /// <summary>
        /// Declared async void because it handles Progress&lt;T&gt;.ProgressChanged, which
        /// Progress&lt;T&gt; raises on the synchronization context captured when it was created in
        /// OnRescan. Each message carries an object array in Parameters whose layout depends on
        /// Status. Statuses not listed here, such as Canceled, are ignored.
        /// </summary>
        private async void HandleCurrentProgressChange(object sender, FinetunerMedicalDeviceScannerMessage message)
        {
            switch (message.Status)
            {
                case FinetunerMedicalDeviceScannerStatus.StartScan:
                    IsRescanVisible = false;
                    IsBusy = true;
                    ChangeCommandsCanExecute(false);
                break;
                case FinetunerMedicalDeviceScannerStatus.BluetoothStatusChecked:
                    // Parameters[0] is a bool; false means Bluetooth is off, so the list is
                    // swapped for a troubleshooting message.
                    if ((bool)((object[])message.Parameters)[0] == false)
                    {
                        IsProcessorsListVisible = false;
                        SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage
                        {
                            MessageTitle = AppResource.General_NoBluetooth_error,
                            MessageDescription = AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt
                        });
                    }
                    break;
                case FinetunerMedicalDeviceScannerStatus.ScanningFinished:
                // Parameters[0] is the number of devices found. Zero hides the list and adds a
                // message chosen by interface and platform; other platforms, or an undefined
                // interface, add no message.
                if ((int)((object[])message.Parameters)[0] == 0)
                {
                    IsProcessorsListVisible = false;
                    switch (Settings.SelectedCommunicationInterface)
                    {
                        case CommunicationInterface.WirelessRelay:
                                switch (Device.RuntimePlatform)
                                {
                                    case Device.Android:
                                        SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage { MessageTitle = AppResource.General_NoAudioLinkPaired_error, MessageDescription = AppResource.General_NoAudioLinkPairedPair_error });
                                        break;
                                    case Device.iOS:
                                        SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage { MessageTitle = AppResource.General_NoAudioLinkConnected_error, MessageDescription = AppResource.General_NoAudioLinkConnectedConnect_error });
                                        break;
                                }
                                break;
                        case CommunicationInterface.BluetoothLe:
                                switch (Device.RuntimePlatform)
                                {
                                    case Device.Android:
                                        SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage { MessageTitle = AppResource.General_NoProcessorFound_error, MessageDescription = AppResource.ConnectionWizard_ScanningPage_NoPairedProcessorFoundLocation_error });
                                        break;
                                    case Device.iOS:
                                        SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage { MessageTitle = AppResource.General_NoProcessorFound_error, MessageDescription = AppResource.ConnectionWizard_ScanningPage_NoPairedProcessorFound_error });
                                        break;
                                }
                                break;
                    }


                }
                    break;
                case FinetunerMedicalDeviceScannerStatus.Connecting:
                case FinetunerMedicalDeviceScannerStatus.FailedToConnect:
                case FinetunerMedicalDeviceScannerStatus.Reading:
                case FinetunerMedicalDeviceScannerStatus.Disconnecting:
                case FinetunerMedicalDeviceScannerStatus.Success:
                case FinetunerMedicalDeviceScannerStatus.FailedToRead:
                    UpdateMedicalDevices(message);
                break;
                case FinetunerMedicalDeviceScannerStatus.ScanningAllFinished:
                    // Waits on a snapshot of the queued reads, then clears the queue so the next
                    // scan starts empty.
                    await Task.WhenAll(pendingReads.ToArray());
                    pendingReads.Clear();
                    await GoToNextAsync();
                break;
            }
        }

        /// <summary>
        /// Parameters[0] must be a MedicalDeviceDiscoveryInformation; anything else is ignored.
        /// Entries are matched by ProcessorId against the discovery Id, audio links included. The
        /// first message for an Id creates the entry without starting a read, and later messages
        /// update it. For example, Connecting creates it as Connecting with no icon, Reading turns
        /// it Connected, and Success sets "ok.png" and queues a read.
        /// </summary>
        private void UpdateMedicalDevices(FinetunerMedicalDeviceScannerMessage message)
        {
            object message0 = ((object[])message.Parameters)[0];
            if (message0 is MedicalDeviceDiscoveryInformation medicalDeviceDiscoveryInformation)
            {
                bool isAudioLinkInformation = medicalDeviceDiscoveryInformation.DeviceType == MedicalDeviceType.AudioLink;
                ScannedMedicalDevice medicalDevice = ScannedMedicalDevices.FirstOrDefault(medicalDevice => medicalDevice.ProcessorId == medicalDeviceDiscoveryInformation.Id);

                if (medicalDevice != null)
                {
                    medicalDevice.Status = scannerStatusToConnectionState[message.Status];
                    medicalDevice.StatusIcon = scannerStatusToStatusIcon[message.Status];
                    if (message.Status == FinetunerMedicalDeviceScannerStatus.Success)
                    {
                        if (isAudioLinkInformation)
                        {
                            // Parameters[1] is converted with as, so a value of another type
                            // becomes null and the read does nothing.
                            pendingReads.Add(ReadAudioLink(medicalDevice, message.Status, ((object[])message.Parameters)[1] as MedicalDeviceDiscoveredInformation));
                        }
                        else
                        {
                            pendingReads.Add(ReadProcessors(medicalDevice, message.Status, ((object[])message.Parameters)[1] as MedicalDeviceDiscoveredInformation));
                        }
                    }
                    else if (message.Status == FinetunerMedicalDeviceScannerStatus.FailedToRead)
                        OnFailedToRead(medicalDevice, (MedicalDeviceFailedToReadError)((object[])message.Parameters)[1]);
                    else if (message.Status == FinetunerMedicalDeviceScannerStatus.FailedToConnect)
                        OnFailedToConnect(medicalDevice, (MedicalDeviceFailedToConnectError)((object[])message.Parameters)[1]);
                }
                else
                {
                    // Audio links get an empty AudioLinkId and processors get their parent
                    // device's Id; the description shows connecting text for audio links and the
                    // side for processors.
                    ScannedMedicalDevice scannedMedicalDevice = new ScannedMedicalDevice
                    {
                        ProcessorId = medicalDeviceDiscoveryInformation.Id,
                        AudioLinkId = isAudioLinkInformation ? "" : medicalDeviceDiscoveryInformation.ParentDeviceId,
                        CommercialName = isAudioLinkInformation ? CompanyResources.Company_Name_AudioLink : AppResource.ConnectionWizard_ScanningPage_ProcessorPlaceholder_txt,
                        Side = medicalDeviceDiscoveryInformation.Side,
                        Type = medicalDeviceDiscoveryInformation.DeviceType,
                        Status = scannerStatusToConnectionState[message.Status],
                        StatusIcon = scannerStatusToStatusIcon[message.Status],
                        DescriptionLine = isAudioLinkInformation ? AppResource.General_Connecting_txt : medicalDeviceDiscoveryInformation.Side == Side.Left ?  AppResource.General_Side_Left_txt : AppResource.General_Side_Right_txt
                    };
                    if (isAudioLinkInformation)
                    {
                        scannedMedicalDevice.Icon = "AudioLink.png";
                    }
                    ScannedMedicalDevices.Add(scannedMedicalDevice);
                }
            }

        }

        /// <summary>
        /// Adds the message to the device's own TroubleshootMessages, not the page-wide list, and
        /// shows Rescan; error values without a case keep only the generic title.
        /// </summary>
        private void OnFailedToConnect(ScannedMedicalDevice device, MedicalDeviceFailedToConnectError error)
        {
            device.DescriptionLine = AppResource.General_ConnectionFailed_error;
            ScanningTroubleshootMessage errorMessage = new ScanningTroubleshootMessage { MessageTitle = AppResource.General_ConnectionFailed_error };
            switch (error)
            {
                case MedicalDeviceFailedToConnectError.NoConnection:
                    errorMessage.MessageDescription = AppResource.General_DeviceNotReachable_error;
                    break;
                case MedicalDeviceFailedToConnectError.DeviceDisabled:
                    // A disabled device is reported as a configuration issue, overriding the
                    // generic description and title.
                    device.DescriptionLine = AppResource.General_ConfigurationIssue_error;
                    errorMessage.MessageTitle = string.Format(AppResource.General_DeviceNotConfigured_error, 2);
                    errorMessage.MessageDescription = AppResource.ConnectioNwizard_ScanningPage_NotConfiguredForApp_Instruction_txt;
                    break;
                case MedicalDeviceFailedToConnectError.WirelessRelayIsOccupied:
                    errorMessage.MessageDescription = AppResource.General_DeviceBusy_error;
                    break;
            }
            device.TroubleshootMessages.Add(errorMessage);
            IsRescanVisible = true;
        }

        /// <summary>
        /// Follows the same pattern as OnFailedToConnect for read errors; a failed key fetch is
        /// reported as a server problem rather than a device problem.
        /// </summary>
        private void OnFailedToRead(ScannedMedicalDevice device, MedicalDeviceFailedToReadError error)
        {
            device.DescriptionLine = AppResource.General_FailedToRead_error;
            ScanningTroubleshootMessage errorMessage = new ScanningTroubleshootMessage { MessageTitle = AppResource.General_FailedToRead_error };
            switch (error)
            {
                case MedicalDeviceFailedToReadError.ProcessorNoAnswerToKeyRequest:
                    errorMessage.MessageDescription = AppResource.General_DeviceNotReachable_error;
                    break;
                case MedicalDeviceFailedToReadError.FailedToFetchDeviceCommunicationKey:
                    errorMessage.MessageTitle = AppResource.General_NoServer_title;
                    errorMessage.MessageDescription = AppResource.General_TryAgainLater_txt;
                    break;
                case MedicalDeviceFailedToReadError.NoData:
                    errorMessage.MessageDescription = AppResource.ConnectionWizard_ScanningPage_EmptyProcessor_error;
                    break;
                case MedicalDeviceFailedToReadError.ExternalControlModuleNotUsedForUserControls:
                    device.DescriptionLine = AppResource.General_ConfigurationIssue_error;
                    errorMessage.MessageTitle = string.Format(AppResource.General_DeviceNotConfigured_error, 2);
                    errorMessage.MessageDescription = AppResource.ConnectioNwizard_ScanningPage_NotConfiguredForApp_Instruction_txt;
                    break;
                case MedicalDeviceFailedToReadError.DeviceConfigurationEmpty:
                    errorMessage.MessageDescription = AppResource.General_ProcessorNotConfigured_error;
                    break;
            }
            device.TroubleshootMessages.Add(errorMessage);
            IsRescanVisible = true;
        }


        /// <summary>
        /// Requests device, patient, enabled-command and side information in one ReadData call. A
        /// null device, or a read that fails or throws, leaves the entry as UpdateMedicalDevices
        /// set it, with ReadSuccessfully unchanged, and OnNext checks that flag.
        /// </summary>
        private async Task ReadProcessors(ScannedMedicalDevice scannedMedicalDevice, FinetunerMedicalDeviceScannerStatus scannerStatus, MedicalDeviceDiscoveredInformation info)
        {
            if ((info?.Device) != null)
            {
                DataContainer data = new DataContainer();
                data.Add(new ProcessorDeviceInformation());
                data.Add(new ProcessorPatientInformation());
                data.Add(new ProcessorEnabledRemoteControlCommands());
                data.Add(new ProcessorSideInformation());

                // ReadData is awaited; ScanningAllFinished waits for the pending reads, so the
                // device fields below are filled before the wizard moves on.
                bool readOk;
                try { readOk = await info.Device.ReadData(data); } catch (Exception) { readOk = false; }
                if (readOk)
                {
                    IProcessorDeviceInformation deviceInformation = data.FindService<IProcessorDeviceInformation>();
                    string serialNumber = deviceInformation.SerialNumber;

                    IProcessorPatientInformation patientInformation = data.FindService<IProcessorPatientInformation>();
                    IProcessorEnabledRemoteControlCommands enabledControlCommands = data.FindService<IProcessorEnabledRemoteControlCommands>();

                    string commercialName = SettingsHelper.GetTranslatedCommercialName(deviceInformation.Type);
                    // The side comes from the processor's own side information, replacing the side
                    // reported at discovery.
                    Side side = data.FindService<IProcessorSideInformation>().Side.ToSide();
                    // Outside demo mode the name is trimmed, so an empty first name with last name
                    // "B" gives " B" and then "B".
                    string owner = Settings.IsDemoMode ? AppResource.General_DemoUserName_txt : $"{patientInformation.FirstName} {patientInformation.LastName}".Trim();

                    // Applies the Success status and icon again after the read.
                    scannedMedicalDevice.Status = scannerStatusToConnectionState[scannerStatus];
                    scannedMedicalDevice.StatusIcon = scannerStatusToStatusIcon[scannerStatus];
                    scannedMedicalDevice.DescriptionLine = side == Side.Left ? AppResource.General_Side_Left_txt : AppResource.General_Side_Right_txt;
                    scannedMedicalDevice.CommercialName = commercialName;
                    scannedMedicalDevice.Name = commercialName;
                    scannedMedicalDevice.Side = side;
                    scannedMedicalDevice.Owner = owner;
                    scannedMedicalDevice.ProcessorType = ProcessorTypeConverter.FromCoreProcessorType(deviceInformation.Type);
                    scannedMedicalDevice.ProcessorPatientId = patientInformation.Id;
                    scannedMedicalDevice.ProcessorImplantType= ImplantTypeConverter.FromFineTunerCoreImplantType(patientInformation.ImplantType);
                    scannedMedicalDevice.ProcessorImplantSerialNumber= patientInformation.ImplantSerial;
                    scannedMedicalDevice.SetIconToDefault();
                    scannedMedicalDevice.SerialNumber = serialNumber;
                    // OnNext needs at least one processor with this flag set before it moves on.
                    scannedMedicalDevice.ReadSuccessfully = true;
                    scannedMedicalDevice.Descriptor = info.Descriptor;
                    // Each setting mirrors one enabled-command flag read from the processor.
                    scannedMedicalDevice.MedicalDeviceSettings = new MedicalDeviceSettings
                    {
                        IsVolumeEnabled = enabledControlCommands.IsSetVolumeEnabled,
                        IsSensitivityEnabled = enabledControlCommands.IsSetSensitivityEnabled,
                        IsProgram1Enabled = enabledControlCommands.IsSwitchToProgramNo1Enabled,
                        IsProgram2Enabled = enabledControlCommands.IsSwitchToProgramNo2Enabled,
                        IsProgram3Enabled = enabledControlCommands.IsSwitchToProgramNo3Enabled,
                        IsProgram4Enabled = enabledControlCommands.IsSwitchToProgramNo4Enabled,
                        IsDefaultEnabled = enabledControlCommands.IsSetVolumeAndSensitivityToDefaultValuesEnabled,
                        IsActivatedMicrophoneEnabled = enabledControlCommands.IsActivateMicrophoneEnabled,
                        IsActivatedTelecoilEnabled = enabledControlCommands.IsActivateTelecoilEnabled,
                        IsActivatedMTMixedEnabled = enabledControlCommands.IsActivateMicrophoneTelecoilMixEnabled
                    };
                }
            }
        }

        /// <summary>
        /// Reads state, device and paired-processor information from an audio link. Its connection
        /// status is not changed here, and a read that fails or throws leaves the entry untouched.
        /// </summary>
        private async Task ReadAudioLink(ScannedMedicalDevice audioLink, FinetunerMedicalDeviceScannerStatus scannerStatus, MedicalDeviceDiscoveredInformation info)
        {
            if ((info?.Device) != null)
            {
                DataContainer data = new DataContainer();

                WirelessRelayProcessorsInformation processorsInformation = new WirelessRelayProcessorsInformation();
                WirelessRelayDeviceInformation deviceInformation = new WirelessRelayDeviceInformation();
                WirelessRelayStateInformation stateInformation = new WirelessRelayStateInformation();
                data.Add(stateInformation);
                data.Add(deviceInformation);
                data.Add(processorsInformation);

                bool readOk;
                try { readOk = await info.Device.ReadData(data); } catch (Exception) { readOk = false; }
                if (readOk)
                {
                    // Convert.ToInt32 maps true to 1 and false to 0, so left paired and right
                    // unpaired gives 1.
                    int numOfPairedProcessors = Convert.ToInt32(processorsInformation.LeftProcessorPaired) + Convert.ToInt32(processorsInformation.RightProcessorPaired);             
                    // Math.Round rounds halves to the even neighbour, so a level of 56.5 shows
                    // "56%" and 57.5 shows "58%".
                    audioLink.DescriptionLine = AppResource.General_Battery_txt + ": " + Math.Round(stateInformation.BatteryLevel).ToString() + "%";
                    audioLink.SerialNumber = deviceInformation.SerialNumber;
                    audioLink.ReadSuccessfully = true;
                    // An audio link with no paired processor still counts as read, but it gets a
                    // troubleshooting message and shows Rescan.
                    if (numOfPairedProcessors == 0)
                    {
                        audioLink.TroubleshootMessages.Add(new ScanningTroubleshootMessage { MessageTitle = AppResource.General_AudioLinkNoProcessorPaired_error, MessageDescription = AppResource.General_PairProcessorToAudioLink_txt });
                        IsRescanVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Proceeds only if at least one processor was read successfully; otherwise it enables the
        /// commands again after 100 ms and stays. When it proceeds, the scanner is disposed and the
        /// processors page is pushed with a copy of the list, and the commands stay disabled
        /// afterwards.
        /// </summary>
        private async Task OnNext()
        {     
            ChangeCommandsCanExecute(false);
            if (!ScannedMedicalDevices.Any(device => device.Type == MedicalDeviceType.Processor && device.ReadSuccessfully))
            {
                await Task.Delay(100);
                ChangeCommandsCanExecute(true);
                return;
            }

            if (scanner is IDisposable disposableScanner)
            {
                disposableScanner.Dispose();
            }
            await PushView(new ProcessorsPage(ScannedMedicalDevices.ToList(), Settings.SelectedCommunicationInterface), new ViewTransitionArgs(false, true));
        }

        /// <summary>
        /// Refreshes NextCommand, whose CanExecute needs both canNext and commandsCanExecute.
        /// </summary>
        private void ChangeCanExecuteNext(bool value)
        {
            canNext = value;
                ((Command)NextCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Stops scanning before asking. A true response records the cancellation, resets the
        /// detail page and pops to root. Otherwise commands and busy state are restored, but
        /// scanning does not resume until Rescan runs.
        /// </summary>
        public async Task OnCancel()
        {
            IsBusy = true;
            ChangeCommandsCanExecute(false);
            scanner?.StopScanning();
            bool response = await DisplayDialog("", AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog, AppResource.General_No_btn, AppResource.General_Yes_txt);
            if (response)
            {
                analyticsService.TrackEvent("ConnectionWizardPairingCancelledOnScanningPage");
                InitializeDetailPage();
                await PopToRoot();
            }
            else
            {
                ChangeCommandsCanExecute(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs in order: precondition checks, UI reset, interface choice, then a new scan. Outside
        /// demo mode both internet and Bluetooth are queried; if either is off, the error is shown
        /// (internet first), Next is disabled and nothing is scanned.
        /// </summary>
        public async Task OnRescan()
        {
            IsBusy = true;
            ChangeCommandsCanExecute(false);

            if (!Settings.IsDemoMode)
                {
                bool isInternetConnected = await RestService.Instance.IsConnected();
                bool isBluetooothConnected = await bluetoothAvailabilityService.IsBluetoothOn();
                if (!isInternetConnected || !isBluetooothConnected)
                {
                    // Short pause before the error message replaces the list.
                    await Task.Delay(250);
                    if(!isInternetConnected)
                        SetAndShowErrorMessage(AppResource.General_NoInternet_error, AppResource.General_ConnectInternet_error);
                    else
                        SetAndShowErrorMessage(AppResource.General_NoBluetooth_error, AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt);

                    ChangeCommandsCanExecute(true);
                    ChangeCanExecuteNext(false);
                    IsBusy = false;
                    return;
                }
            }
            IsProcessorsListVisible = true;

            // Clears old results and queued reads, stops any running scan and detaches the handler
            // from the previous Progress before a new one is created.
            SystemTroubleshootMessages.Clear();
            ScannedMedicalDevices.Clear();
            pendingReads.Clear();
            scanner?.StopScanning();
            if (progress != null)
                progress.ProgressChanged -= HandleCurrentProgressChange;

            // Demo mode always scans over Bluetooth LE and never shows the interface dialog.
            if (Settings.IsDemoMode) Settings.SelectedCommunicationInterface = CommunicationInterface.BluetoothLe;
            if (!Settings.IsDemoMode && Settings.SelectedCommunicationInterface == CommunicationInterface.NotDefined)
            {
                CommunicationTypeSelectionDialogResult dialogSelectionDialogResult = await communicationTypeSelectionDialog.Show();
                // The dialog can outlast the page; if UnloadAsync ran in the meantime, nothing
                // more is done.
                if (isViewModelUnloaded)
                    return;
                switch (dialogSelectionDialogResult)
                {
                    // Dismissed returns to the user page and Cancelled to a fresh detail page;
                    // both leave the wizard by popping to root.
                    case CommunicationTypeSelectionDialogResult.Dismissed:
                        OpenDetailPage(typeof(Views.UserPage));
                        await PopToRoot();
                        return;
                    case CommunicationTypeSelectionDialogResult.Cancelled:
                        InitializeDetailPage();
                        await PopToRoot();
                        return;
                    case CommunicationTypeSelectionDialogResult.WirelessRelay:
                        Settings.SelectedCommunicationInterface = CommunicationInterface.WirelessRelay;
                        break;
                    case CommunicationTypeSelectionDialogResult.BluetoothLe:
                        Settings.SelectedCommunicationInterface = CommunicationInterface.BluetoothLe;
                        break;
                }
            }

            // Only BluetoothLe maps to Bluetooth LE scanning; WirelessRelay and any other value
            // scan through the wireless relay.
            ScanningCommunicationInterface scanningCommunicationInterface = Settings.SelectedCommunicationInterface switch
            {
                CommunicationInterface.BluetoothLe => ScanningCommunicationInterface.BluetoothLe,
                _ => ScanningCommunicationInterface.WirelessRelay,
            };
            // Subscribed before StartScanning is called, so early messages reach the handler.
            progress = new Progress<FinetunerMedicalDeviceScannerMessage>();
            progress.ProgressChanged += HandleCurrentProgressChange;
            scanner?.StartScanning(progress, scanningCommunicationInterface);
        }

        /// <summary>
        /// Both overrides go through ChangeCommandsCanExecute.
        /// </summary>
        public override void RestoreCommands()
        {
            ChangeCommandsCanExecute(true);
        }

        public override void DisableCommands()
        {
            ChangeCommandsCanExecute(false);
        }

        /// <summary>
        /// One flag covers all three commands; each command is told to re-query so bound buttons
        /// update.
        /// </summary>
        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
                ((Command)NextCommand).ChangeCanExecute();
                ((Command)CancelCommand).ChangeCanExecute();
                ((Command)RescanCommand).ChangeCanExecute();
        }
    }
}
