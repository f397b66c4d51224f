/*
 * Refreshes a user's stored processor settings by reading them from the physical processors.
 * LoadAsync resolves which communication interface to use and fills MedicalDevices with one
 * display card per processor. The primary command then starts the scanner, whose progress messages
 * arrive in OnProgressChanged. That handler resets and sets error flags, and for each successful
 * read it adds an updated deep copy of the matching local processor to scannedMedicalDevices. When
 * the scanner stops, OnScannerStopped shows the highest-priority error, reports that nothing
 * changed, or sends the copies to the backend and swaps them into the current user and MainUser.
 * Both commands share one canExecute flag; it is turned off when a scan starts and turned back on
 * only by an error path or an early exit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Welsarex.Priririo.Finetuner.Core.Model;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Extensions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.DataStorage;
using Finetuner.Utils;
using Finetuner.ViewModels.Adapters;
using Xamarin.Forms;
using CompanyResources = Finetuner.Resource.CompanyResources;
using IData = Welsarex.Priririo.Finetuner.Core.Hardware.IData;
using MedicalDeviceType = Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType;

namespace Finetuner.ViewModels.RefreshProcessors
{
    /// <summary>
    /// Screen state for the refresh flow. The error properties and PrimaryText are what the view
    /// shows after a failed scan, and PrimaryText switches to a retry label once ShowError runs.
    /// </summary>
    public class RefreshProcessorsViewModel : BaseViewModel
    {
        #region Private Fields
        private readonly IFinetunerMedicalDeviceScanner scanner;
        private readonly ICommunicationInterfaceResolver communicationInterfaceResolver;
        private readonly IDialog dialog;
        private readonly IModalNavigation modalNavigation;
        private readonly IFinetunerRestApi restApi;
        private readonly IBeginInvokeOnMainThread invokeOnMainThread;
        private readonly IAnalyticsService analyticsService;
        private readonly FinetunerUser currentUser;

        /// <summary>
        /// Recreated at each scan start, so UnloadAsync detaches the handler from the instance
        /// StartScanning attached it to. It is null until the first scan.
        /// </summary>
        private Progress<FinetunerMedicalDeviceScannerMessage> scannerProgress;
        private CommunicationInterface currentCommunicationInterface;
        /// <summary>
        /// Becomes true when any read processor's remote-control settings differ from the stored
        /// ones, and stays true for the rest of the scan. Only the ScanStarted message resets it.
        /// OnScannerStopped uses it to decide whether the backend is called at all.
        /// </summary>
        private bool newChanges;
        /// <summary>
        /// These error flags are set from scanner messages and checked by OnScannerStopped in a
        /// fixed priority. The bluetooth adapter comes first; then, only when a processor is
        /// missing, relay not available, relay communication and no BLE processor follow.
        /// ScanStarted clears the last three, while bluetoothAdapterError changes only when the
        /// adapter-checked message carries a bool.
        /// </summary>
        private bool bluetoothAdapterError;
        private bool wirelessRelayNotAvailableError;
        private bool wirelessRelayCommunicationError;
        private bool noBleProcessorFound;
        #endregion

        #region Properties

        #region Present State

        /// <summary>
        /// Holds one card per processor returned by GetProcessors for the resolved interface. It is
        /// rebuilt on each LoadAsync that resolves an interface.
        /// </summary>
        public ObservableCollection<MedicalDeviceHolder> MedicalDevices { get; } = new ObservableCollection<MedicalDeviceHolder>();

        public string Description { get; }

        /// <summary>
        /// Shared guard for both commands. Change it only through ChangeCanExecute, so the bound
        /// controls are told to re-query it.
        /// </summary>
        private bool canExecute = true;

        /// <summary>
        /// Fraction of the refresh shown to the user. Each matched processor read adds 0.25, then
        /// OnScannerStopped sets 0.5 before the backend call, 0.75 after it and 1 on success. For
        /// example, two processors read reach 0.5 before the stop handler sets it again.
        /// </summary>
        private double progress = 0;
        public double Progress
        {
            get => progress;
            set => SetProperty(ref progress, value);
        }

        private bool errorOccurred = false;
        public bool ErrorOccurred
        {
            get => errorOccurred;
            set => SetProperty(ref errorOccurred, value);
        }

        private string errorTitle = "";
        public string ErrorTitle
        {
            get => errorTitle;
            set => SetProperty(ref errorTitle, value);
        }

        private string errorSubtitle = "";
        public string ErrorSubtitle
        {
            get => errorSubtitle;
            set => SetProperty(ref errorSubtitle, value);
        }

        #endregion

        #region Present Action

        private string primaryText;
        public string PrimaryText
        {
            get => primaryText;
            set => SetProperty(ref primaryText, value);
        }

        /// <summary>
        /// Starts a scan, or a new attempt after an error; SecondaryCommand closes the page
        /// instead.
        /// </summary>
        public RelayCommand PrimaryCommand { get; }

        public RelayCommand SecondaryCommand { get; }

        #endregion

        #endregion

        /// <summary>
        /// Takes its collaborators and the user whose processors are refreshed. The title,
        /// description and Continue label are set here, and both commands run async work with
        /// canExecute as their shared guard.
        /// </summary>
        public RefreshProcessorsViewModel(
            IFinetunerMedicalDeviceScanner scanner,
            ICommunicationInterfaceResolver communicationInterfaceResolver,
            IDialog dialog,
            IModalNavigation modalNavigation,
            IFinetunerRestApi restApi,
            IBeginInvokeOnMainThread invokeOnMainThread,
            IAnalyticsService analyticsService,
            FinetunerUser currentUser)
        {
            this.scanner = scanner;
            this.communicationInterfaceResolver = communicationInterfaceResolver;
            this.dialog = dialog;
            this.modalNavigation = modalNavigation;
            this.restApi = restApi;
            this.invokeOnMainThread = invokeOnMainThread;
            this.analyticsService = analyticsService;
            this.currentUser = currentUser;

            Title = AppResource.UserPage_RefreshProcessor_title;
            Description = string.Format(AppResource.UserPage_RefreshProcessor_Instruction_txt, 2);
            PrimaryText = AppResource.General_Continue_btn;
            PrimaryCommand = new RelayCommand(async () => await OnPrimaryAction(), () => canExecute);
            SecondaryCommand = new RelayCommand(async () => await OnSecondaryAction(), () => canExecute);
        }
        
        #region Private Helpers

        /// <summary>
        /// Calls StopScanning before StartScanning, so each scan begins from a stopped scanner. A
        /// fresh Progress instance is used per scan; its handler runs on the synchronization
        /// context captured at creation, or on the thread pool when there is none. The scanner
        /// receives the descriptors of the processors expected on the resolved interface.
        /// </summary>
        private void StartScanning(ScanningCommunicationInterface scanningCommunicationInterface)
        {
            // Stop scanning.
            scanner.StopScanning();

            // Create new progress instance.
            scannerProgress = new Progress<FinetunerMedicalDeviceScannerMessage>();

            scannerProgress.ProgressChanged -= OnProgressChanged;

            // Add changed-event handler.
            scannerProgress.ProgressChanged += OnProgressChanged;

            // Start scanning.
            scanner.StartScanning(
                scannerProgress,
                scanningCommunicationInterface,
                currentUser
                    .GetProcessors(currentCommunicationInterface)
                    .Select(d => d.Descriptor));
        }

        #endregion

        #region BaseViewModel implementation

        /// <summary>
        /// Resolves the interface from the user's id and every device descriptor. When the result
        /// is NotDefined, it returns before touching MedicalDevices. OnPrimaryAction later sees the
        /// same value and re-enables the commands without scanning.
        /// </summary>
        public override async Task LoadAsync(object parameter = null)
        {
            await base.LoadAsync(parameter);

            currentCommunicationInterface = await communicationInterfaceResolver.Resolve(
                currentUser.Id,
                currentUser.MedicalDevices.Select(d => d.Descriptor));

            if (currentCommunicationInterface == CommunicationInterface.NotDefined)
            {
                return;
            }

            // Cleared first so that a repeated load does not duplicate cards.
            MedicalDevices.Clear();

            foreach (var device in currentUser.GetProcessors(currentCommunicationInterface))
            {
                // The description joins the translated side text and the trimmed full name. With
                // an empty first name, Trim removes the leading space, so only the last name
                // follows the comma. A side other than left or right throws from
                // GetTranslatedSideString and aborts the load.
                MedicalDevices.Add(new MedicalDeviceHolder(
                    device.Name,
                    GetTranslatedSideString(device.Side) + ", " + (currentUser.FirstName + " " + currentUser.LastName).Trim(),
                    device.Icon,
                    device.Type.ToBackendMedicalDeviceType(device.ProcessorType),
                    device.Side));
            }
        }

        /// <summary>
        /// Detaches the progress handler before stopping and disposing the scanner, so reports made
        /// afterwards no longer reach OnProgressChanged.
        /// </summary>
        public override async Task UnloadAsync(object parameter = null)
        {
            await base.UnloadAsync(parameter);

            // Remove event-handler.
            if (scannerProgress != null)
            {
                scannerProgress.ProgressChanged -= OnProgressChanged;
            }

            // Dispose.
            scanner.StopScanning();
            scanner.Dispose();
        }

        /// <summary>
        /// Maps a processor side to its localized text. Any value besides Left and Right throws
        /// ArgumentException.
        /// </summary>
        private string GetTranslatedSideString(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return AppResource.General_Side_Left_txt;
                case Side.Right:
                    return AppResource.General_Side_Right_txt;
                default:
                    throw new ArgumentException("side", "Processor side can only be left or right.");
            }
        }

        /// <summary>
        /// Sets the shared guard and raises CanExecuteChanged on both commands, so the UI enables
        /// or disables them together.
        /// </summary>
        private void ChangeCanExecute(bool value)
        {
            canExecute = value;
            PrimaryCommand.RaiseCanExecuteChanged();
            SecondaryCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Events

        /// <summary>
        /// Marks the view busy and disables both commands before any await, so the bound buttons
        /// cannot start a second scan. The commands stay disabled after scanning starts, and
        /// OnScannerStopped re-enables them on every error path.
        /// </summary>
        private async Task OnPrimaryAction()
        {
            IsBusy = true;
            ChangeCanExecute(false);

            // Check if communication interface resolving was successfully.
            if (currentCommunicationInterface == CommunicationInterface.NotDefined)
            {
                // Resolution failed in LoadAsync, so no scan is possible; busy state and commands
                // are restored.
                IsBusy = false;
                ChangeCanExecute(true);

                return;
            }

            // Wait a bit so that the breathe animation can finish at least once.
            await Task.Delay(1000);

            // Start scanning.
            StartScanning(currentCommunicationInterface.ToScanningCommunicationInterface());
        }

        /// <summary>
        /// Disables both commands before closing the modal page, so no other action runs while the
        /// page is being popped.
        /// </summary>
        private async Task OnSecondaryAction()
        {
            ChangeCanExecute(false);

            await modalNavigation.PopAsync();
        }

        /// <summary>
        /// Handles each scanner message. e.Parameters is cast to object[] and read by position, so
        /// each status expects its values in a fixed slot. DataReadFailed, Cancelled and Finished
        /// are ignored, and only ScanStopped leads to a result.
        /// </summary>
        private void OnProgressChanged(object sender, FinetunerMedicalDeviceScannerMessage e)
        {
            switch (e.Status)
            {
                // Scanning started.
                case FinetunerMedicalDeviceScannerStatus.ScanStarted:
                    // Resets per-scan state so results from an earlier attempt, such as before Try
                    // again, do not mix with this one. Progress also goes back to 0.
                    SetProgress(0);
                    scannedMedicalDevices.Clear();
                    newChanges = false;
                    wirelessRelayNotAvailableError = false;
                    wirelessRelayCommunicationError = false;
                    noBleProcessorFound = false;
                    break;
                // Peripheral list is loaded.
                case FinetunerMedicalDeviceScannerStatus.PeripheralListLoaded:
                    // The first parameter is the number of peripherals found. Zero means no relay
                    // on the WirelessRelay interface or no processor on BluetoothLe; other
                    // interfaces set nothing.
                    int count = (int)((object[])e.Parameters)[0];
                    if (count == 0)
                    {
                        switch (currentCommunicationInterface)
                        {
                            case CommunicationInterface.WirelessRelay:
                                wirelessRelayNotAvailableError = true;
                                break;
                            case CommunicationInterface.BluetoothLe:
                                noBleProcessorFound = true;
                                break;
                        }
                    }
                    break;
                // Bluetooth adapter was checked.
                case FinetunerMedicalDeviceScannerStatus.BluetoothAdapterChecked:
                    // Only a bool first parameter updates the flag: a ready adapter clears it and
                    // an unready one sets it.
                    if (((object[])e.Parameters)[0] is bool bluetoothAdapterReady)
                    {
                        bluetoothAdapterError = !bluetoothAdapterReady;
                    }
                    break;
                // Failed to connect to device.
                case FinetunerMedicalDeviceScannerStatus.ConnectionFailed:
                case FinetunerMedicalDeviceScannerStatus.ServiceDiscoveryFailed:
                    // Connection and service discovery failures count only when the failing device
                    // is a wireless relay. A processor that fails here is not added to the scan
                    // results, so it later shows as missing.
                    if (((object[])e.Parameters)[0] is MedicalDeviceDiscoveryInformation medicalDeviceDiscoveryInformation)
                    {
                        if (medicalDeviceDiscoveryInformation.DeviceType == MedicalDeviceType.WirelessRelay)
                        {
                            wirelessRelayCommunicationError = true;
                        }
                    }
                    break;
                // Data read failed.
                case FinetunerMedicalDeviceScannerStatus.DataReadFailed:
                case FinetunerMedicalDeviceScannerStatus.Cancelled:
                case FinetunerMedicalDeviceScannerStatus.Finished:
                    break;
                // Data read successful.
                case FinetunerMedicalDeviceScannerStatus.ReadSuccessful:
                    OnMedicalDeviceReadSuccessful((object[])e.Parameters);
                    break;
                // The scanner is stopped.
                case FinetunerMedicalDeviceScannerStatus.ScanStopped:
                    OnScannerStopped();
                    break;
            }
        }

        /// <summary>
        /// Runs for each ReadSuccessful message and expects exactly two parameters, discovery
        /// information then discovered information; anything else is ignored. Only processors are
        /// handled, and other device types return without effect.
        /// </summary>
        private void OnMedicalDeviceReadSuccessful(object[] parameters)
        {
            if (!(parameters.Length == 2))
                return;

            var discoveryInformation = parameters[0] as MedicalDeviceDiscoveryInformation;
            if (discoveryInformation == null)
                return;

            var discoveredInformation = parameters[1] as MedicalDeviceDiscoveredInformation;
            if (discoveredInformation == null)
                return;

            if (discoveryInformation.DeviceType == MedicalDeviceType.Processor)
            {
                // Each info object is registered in the container before ReadData. The code
                // afterwards reads the serial number, type and remote-control flags from these
                // same objects.
                var dataContainer = new DataContainer();
                var processorDeviceInfo = new ProcessorDeviceInformation();
                var processorPatientInfo = new ProcessorPatientInformation();
                var processorEnabledRemoteControlCommands = new ProcessorEnabledRemoteControlCommands();
                var processorSideInfo = new ProcessorSideInformation();

                dataContainer.Add(processorDeviceInfo);
                dataContainer.Add(processorPatientInfo);
                dataContainer.Add(processorEnabledRemoteControlCommands);
                dataContainer.Add(processorSideInfo);

                // Blocks this handler until ReadData completes, because the read values are used
                // right after.
                Task.Run(() => discoveredInformation.Device.ReadData(dataContainer)).Wait();

                // Find local processor.
                var localProcessor = currentUser.MedicalDevices.FirstOrDefault(dev =>
                    dev.SerialNumber == processorDeviceInfo.SerialNumber
                    && dev.Type == MedicalDeviceType.Processor
                    && dev.ProcessorType == processorDeviceInfo.Type.FromCoreProcessorType());

                // A match needs the same serial number, the processor device type and the same
                // processor type. Processors not stored for this user return here, before the
                // progress step, so they add neither progress nor scan results.
                if (localProcessor == null)
                {
                    // Skip remote processors.
                    return;
                }

                SetProgress(Progress + 0.25);

                // A deep clone keeps the stored processor untouched until the backend accepts the
                // update. The comparison below relies on localProcessor still holding the old
                // settings.
                var latestProcessor = localProcessor.Clone(CloneType.Deep);
                latestProcessor.MedicalDeviceSettings = new MedicalDeviceSettings()
                {
                    IsVolumeEnabled = processorEnabledRemoteControlCommands.IsSetVolumeEnabled,
                    IsSensitivityEnabled = processorEnabledRemoteControlCommands.IsSetSensitivityEnabled,
                    IsProgram1Enabled = processorEnabledRemoteControlCommands.IsSwitchToProgramNo1Enabled,
                    IsProgram2Enabled = processorEnabledRemoteControlCommands.IsSwitchToProgramNo2Enabled,
                    IsProgram3Enabled = processorEnabledRemoteControlCommands.IsSwitchToProgramNo3Enabled,
                    IsProgram4Enabled = processorEnabledRemoteControlCommands.IsSwitchToProgramNo4Enabled,
                    IsDefaultEnabled = processorEnabledRemoteControlCommands.IsSetVolumeAndSensitivityToDefaultValuesEnabled,
                    IsActivatedMicrophoneEnabled = processorEnabledRemoteControlCommands.IsActivateMicrophoneEnabled,
                    IsActivatedTelecoilEnabled = processorEnabledRemoteControlCommands.IsActivateTelecoilEnabled,
                    IsActivatedMTMixedEnabled = processorEnabledRemoteControlCommands.IsActivateMicrophoneTelecoilMixEnabled,
                };

                // Update if new changes was detected.
                if (!newChanges) {
                    // Compared only while no change has been seen, so one differing processor is
                    // enough to trigger the backend update for all scanned ones.
                    newChanges = !latestProcessor.MedicalDeviceSettings.Equals(
                        localProcessor.MedicalDeviceSettings);
                }
                // Program and input lists are rebuilt from the new settings, so they match what
                // the processor enables.
                HelperUpdatePrograms(latestProcessor);
                HelperUpdateInputs(latestProcessor);

                // Add to scan list.
                scannedMedicalDevices.Add(latestProcessor);
            }
        }

        /// <summary>
        /// Decides the outcome of a finished scan. Each error path shows one message and restores
        /// busy state and commands. Both success paths set progress to 1, dispose the scanner and
        /// close the page from the main thread after a dialog.
        /// </summary>
        private async void OnScannerStopped()
        {
            // Wait until cards are animated into screen.
            await Task.Delay(1000);

            // A bluetooth adapter error takes priority over every other result, even if processors
            // were read.
            if (bluetoothAdapterError)
            {
                ShowNoBluetoothError();

                IsBusy = false;
                ChangeCanExecute(true);

                return;
            }

            // Only a missing processor makes the relay and BLE flags matter; when every expected
            // processor was read, those flags are ignored.
            if (IsProcessorMissing())
            {
                if (wirelessRelayNotAvailableError)
                {
                    ShowWirelessRelayNotAvailableError();

                    IsBusy = false;
                    ChangeCanExecute(true);

                    return;
                }

                if (wirelessRelayCommunicationError)
                {
                    ShowWirelessRelayCommunicationError();

                    IsBusy = false;
                    ChangeCanExecute(true);

                    return;
                }

                if (noBleProcessorFound)
                {
                    ShowNoBleProcessorFoundError();

                    IsBusy = false;
                    ChangeCanExecute(true);

                    return;
                }

                // Fallback when no flag explains the missing processor. Its text depends on the
                // interface and the platform.
                ShowProcessorError();

                IsBusy = false;
                ChangeCanExecute(true);

                return;
            }

            // Nothing differs from the stored settings, so the backend is not called and the user
            // model is left as is.
            if (!newChanges)
            {
                SetProgress(1);
                scanner.Dispose();

                // Display success alert.
                invokeOnMainThread.InvokeOnMainThread(async () =>
                {
                    await Task.Delay(1000);

                    await dialog.DisplayDialog(
                        "success.png",
                        AppResource.General_Success_dialog,
                        AppResource.UserPage_RefreshProcessor_NoChanges_txt,
                        AppResource.General_OK_btn);
                    // The analytics event is tracked only on this no-change path, after the dialog
                    // call completes.
                    analyticsService.TrackEvent("AudioProcessorRefreshed");

                    await modalNavigation.PopAsync();
                });

                return;
            }

            // Setting 0.5 here replaces whatever the per-processor 0.25 steps reached.
            SetProgress(0.5);

            // Fire request to update medical device settings in Backend.
            try
            {
                // Sends every scanned processor, not only the changed ones. Any exception leaves
                // the local model untouched and shows the title and message that BackendExceptions
                // derives from it.
                await restApi.UpdateMedicalDevices(scannedMedicalDevices);
            }
            catch (Exception e)
            {
                BackendExceptions.GetErrorTitleAndMessage(e, out string errorTitle, out string errorMessage);
                ShowError(errorTitle, errorMessage);

                IsBusy = false;
                ChangeCanExecute(true);

                return;
            }

            SetProgress(0.75);

            // Update global model.
            foreach (var newProcessor in scannedMedicalDevices)
            {
                // Replaces each stored processor with its scanned copy by identity, and adds the
                // copy when no match exists.
                var processor = currentUser.MedicalDevices.FirstOrDefault(d => d.IsIdentityEqual(newProcessor));

                if (processor != null)
                    currentUser.MedicalDevices.Remove(processor);

                currentUser.MedicalDevices.Add(newProcessor);
            }

            //// The user was a managed user.
            if (TryGetManagedUserIndex(currentUser, out int managedIndex))
            {
                // The current user object is put back at the same index, so MainUser's lists refer
                // to the updated instance; Managers is handled the same way below.
                MainUser.ManagedUsers.RemoveAt(managedIndex);
                MainUser.ManagedUsers.Insert(managedIndex, currentUser);
            }

            //// The user was a manager of the main user.
            if (TryGetManagerUserIndex(currentUser, out int managerIndex))
            {
                MainUser.Managers.RemoveAt(managerIndex);
                MainUser.Managers.Insert(managerIndex, currentUser);
            }

            //// The user was the main user.
            MainUser = MainUser.Id == currentUser.Id ? currentUser : MainUser;

            // Progress ends at 1 and the scanner is disposed before the success dialog is queued
            // on the main thread.
            SetProgress(1);
            scanner.Dispose();
            invokeOnMainThread.InvokeOnMainThread(async () =>
            {
                await Task.Delay(1000);

                await dialog.DisplayDialog(
                    "success.png",
                    AppResource.General_Success_dialog,
                    AppResource.UserPage_RefreshProcessor_Refreshed_txt,
                    AppResource.General_OK_btn);

                await modalNavigation.PopAsync();
            });
        }

        /// <summary>
        /// Returns true when the user has no processors on this interface, or when any of them has
        /// no identity-equal entry in scannedMedicalDevices. For example, with left and right
        /// processors but only the left one read, it returns true and an error is shown.
        /// </summary>
        private bool IsProcessorMissing()
        {
            if (currentUser.GetProcessors(currentCommunicationInterface).IsEmpty())
                return true;

            foreach (var processor in currentUser.GetProcessors(currentCommunicationInterface))
            {
                MedicalDevice scannedProcessor = scannedMedicalDevices.FirstOrDefault(d => d.IsIdentityEqual(processor));

                if (scannedProcessor == null)
                    return true;
            }

            return false;
        }

        #endregion

        #region Helpers

        private void SetProgress(double value)
        {
            Progress = value;
        }

        /// <summary>
        /// Per-scan results: deep copies of local processors carrying the settings read from the
        /// device. The list is cleared on ScanStarted and sent to the backend when changes exist.
        /// </summary>
        private IList<Finetuner.Models.MedicalDevice> scannedMedicalDevices =
            new List<Finetuner.Models.MedicalDevice>();

        /// <summary>
        /// Returns the zero-based position of the first managed user with the same id. When none
        /// matches, it returns false with index -1. The next method follows the same pattern for
        /// Managers.
        /// </summary>
        private bool TryGetManagedUserIndex(FinetunerUser user, out int index)
        {
            index = 0;

            foreach (var u in MainUser.ManagedUsers)
            {
                if (u.Id == user.Id)
                    return true;

                index++;
            }

            index = -1;
            return false;
        }

        private bool TryGetManagerUserIndex(FinetunerUser user, out int index)
        {
            index = 0;

            foreach (var u in MainUser.Managers)
            {
                if (u.Id == user.Id)
                    return true;

                index++;
            }

            index = -1;
            return false;
        }

        /// <summary>
        /// Keeps only programs 1 to 4 whose flag is enabled, in ascending number order. It reuses a
        /// stored program with that number or creates one labelled with its number. For example,
        /// flags 1 and 3 on with only program 1 stored give the stored program 1 and a new program
        /// 3 labelled "3". Programs numbered above 4 are dropped.
        /// </summary>
        private void HelperUpdatePrograms(MedicalDevice device)
        {
            IList<Program> programs = new List<Program>();

            // Program 1 changed.
            HelperUpdateProgram(programs, device.Programs, device.MedicalDeviceSettings.IsProgram1Enabled, 1);
            
            // Program 2 changed.
            HelperUpdateProgram(programs, device.Programs, device.MedicalDeviceSettings.IsProgram2Enabled, 2);

            // Program 3 changed.
            HelperUpdateProgram(programs, device.Programs, device.MedicalDeviceSettings.IsProgram3Enabled, 3);

            // Program 4 changed.
            HelperUpdateProgram(programs, device.Programs, device.MedicalDeviceSettings.IsProgram4Enabled, 4);

            device.Programs = new ObservableCollection<Program>(programs);
        }

        private void HelperUpdateProgram(IList<Program> newPrograms, IEnumerable<Program> oldPrograms, bool enabled, int programNumber)
        {
            // Program changed.
            if (enabled)
            {
                var program = oldPrograms.FirstOrDefault(p => p.Number == programNumber);
                newPrograms.Add(program ?? new Program()
                {
                    Number = programNumber,
                    Label = programNumber.ToString(),
                });
            }
        }

        /// <summary>
        /// Same rebuild for inputs, in the order microphone, mixed microphone and telecoil, then
        /// telecoil. A stored input of the same type is reused when present.
        /// </summary>
        private void HelperUpdateInputs(MedicalDevice device)
        {
            IList<Input> inputs = new List<Input>();

            // Microphone changed.
            HelperUpdateInput(inputs, device.Inputs, device.MedicalDeviceSettings.IsActivatedMicrophoneEnabled, ProcessorInputSelection.Microphone);

            // Microphone and Telecoil changed.
            HelperUpdateInput(inputs, device.Inputs, device.MedicalDeviceSettings.IsActivatedMTMixedEnabled, ProcessorInputSelection.MicrophoneTelecoilMixed);

            // Telecoil changed.
            HelperUpdateInput(inputs, device.Inputs, device.MedicalDeviceSettings.IsActivatedTelecoilEnabled, ProcessorInputSelection.Telecoil);

            device.Inputs = new ObservableCollection<Input>(inputs);
        }

        private void HelperUpdateInput(IList<Input> newInputs, IEnumerable<Input> oldInputs, bool inputEnabled, ProcessorInputSelection input)
        {
            // Input changed.
            if (inputEnabled)
            {
                var processorMIC = oldInputs.FirstOrDefault(i => i.Type == input);
                newInputs.Add(processorMIC ?? new Input()
                {
                    Type = input,
                });
            }
        }

        private void HideError()
        {
            ErrorOccurred = false;
            Progress = 0;
        }

        /// <summary>
        /// Shows the error panel and turns the primary button into a retry. Pressing it runs
        /// OnPrimaryAction again, and the new ScanStarted message resets progress and the scan
        /// flags.
        /// </summary>
        private void ShowError(string title, string subtitle)
        {
            ErrorOccurred = true;
            ErrorTitle = title;
            ErrorSubtitle = subtitle;
            PrimaryText = AppResource.General_TryAgain_btn;
        }

        private void ShowGenericError()
        {
            ShowError(
                AppResource.General_Error_error,
                AppResource.General_Failed_error);
        }

        private void ShowNoBluetoothError()
        {
            ShowError(
                AppResource.General_NoBluetooth_error,
                AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt);
        }

        private void ShowNoInternetError()
        {
            ShowError(
                AppResource.General_NoInternet_error,
                AppResource.General_ConnectInternet_error);
        }

        private void ShowWirelessRelayNotAvailableError()
        {
            // The message differs between Android and iOS; on any other platform no error is set.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    ShowError(
                        AppResource.General_NoAudioLinkPaired_error,
                        AppResource.General_NoAudioLinkPairedPair_error);
                    break;
                case Device.iOS:
                    ShowError(
                        AppResource.General_NoAudioLinkConnected_error,
                        AppResource.General_NoAudioLinkConnectedConnect_error);
                    break;
            }
        }

        private void ShowWirelessRelayCommunicationError()
        {
            ShowError(
                CompanyResources.Company_Name_AudioLink,
                AppResource.General_ConnectionFailed_Instruction_error);
        }

        private void ShowNoBleProcessorFoundError()
        {
            ShowError(
                AppResource.General_Error_error,
                AppResource.ConnectionWizard_ScanningPage_NoPairedProcessorFound_error);
        }

        private void ShowProcessorError()
        {
            // For BluetoothLe the message also depends on the platform. Interfaces other than
            // BluetoothLe and WirelessRelay set no error.
            switch (currentCommunicationInterface)
            {
                case CommunicationInterface.BluetoothLe:
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            ShowError(
                                AppResource.General_FailedToRead_error,
                                AppResource.ConnectionWizard_ScanningPage_NoPairedProcessorFoundLocation_error);
                            break;
                        case Device.iOS:
                            ShowError(
                                AppResource.General_FailedToRead_error,
                                AppResource.ConnectionWizard_ScanningPage_NoPairedProcessorFound_error);
                            break;
                    }
                    break;
                case CommunicationInterface.WirelessRelay:
                    ShowError(
                        AppResource.General_FailedToRead_error,
                        AppResource.General_DeviceNotReachable_error);
                    break;
            }
        }

        #endregion
    }

    /// <summary>
    /// Read-only display data for one processor card, built in LoadAsync from the user's processors
    /// and name.
    /// </summary>
    public class MedicalDeviceHolder
    {
        public string ImageSource { get; }
        public string Title { get; }
        public string Description { get; }
        public Welsarex.Asgard.Backend.Models.Common.MedicalDeviceType Type { get; }
        public Side Side { get; }

        public MedicalDeviceHolder(
            string title,
            string description,
            string imageSource,
            Welsarex.Asgard.Backend.Models.Common.MedicalDeviceType type,
            Side side)
        {
            Title = title;
            Description = description;
            ImageSource = imageSource;
            Type = type;
            Side = side;
        }
    }
}
