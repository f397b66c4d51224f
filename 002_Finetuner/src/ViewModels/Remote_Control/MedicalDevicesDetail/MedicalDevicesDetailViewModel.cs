/*
 * Backs the screen that lists the user's connected medical devices and the communication interface
 * in use. LoadAsync does its work once per visit: it waits, shows the selected interface and
 * checks that Bluetooth is on. It then builds device view models through
 * MedicalDeviceViewModelFactory in the order set by MedicalDeviceTypeComparer, and loads each one.
 * The exception error mapper turns failures into a title and description, and the try-again
 * command then either rebuilds the list or reloads only the failed devices. A single canExecute
 * flag, shared by both commands, keeps them disabled while any of this work runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Models;
using Finetuner.Utils;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Contracts;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Finetuner.Extensions;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail
{
    /// <summary>
    /// Display entry for one communication interface. Bluetooth LE and the wireless relay get an
    /// icon file and a localized name, and any other value leaves Icon and Name null.
    /// </summary>
    public class CommunicationInterfaceModel : BaseDataObject
    {
        public Configuration.CommunicationInterface.CommunicationInterface CommunicationInterface { get; }
        public string Icon { get; }
        public string Name { get; }

        public CommunicationInterfaceModel(Configuration.CommunicationInterface.CommunicationInterface communicationInterface)
        {
            if (communicationInterface == Configuration.CommunicationInterface.CommunicationInterface.BluetoothLe)
            {
                Icon = "Direct.png";
                Name = Resource.AppResource.General_ConnectionType_Bluetooth_txt;
            }
            else if (communicationInterface == Configuration.CommunicationInterface.CommunicationInterface.WirelessRelay)
            {
                Icon = "AudioLink.png";
                Name = Resource.CompanyResources.Company_Name_AudioLink;
            }
        }
    }

    public class MedicalDevicesDetailViewModel : BaseViewModel
    {
        private readonly IModalNavigation modalNavigation;
        private readonly IBluetoothLe bluetoothLe;
        private readonly IProcessorBleHandleStorage processorBleHandleStorage;
        private readonly IProcessorBatteryInformationService processorBatteryInformationService;
        private readonly ICommunicationInterfaceConfiguration communicationInterfaceConfiguration;
        private readonly IAnalyticsService analyticsService;
        private readonly FinetunerUser currentUser;
        private readonly RemoteControlSnapshot remoteControlSnapshot;

        /// <summary>
        /// Filled by SetupMedicalDevicesAsync in comparer order, and cleared and refilled on each
        /// full setup.
        /// </summary>
        public ObservableCollection<MedicalDeviceViewModel> MedicalDeviceViewModels { get; } = new ObservableCollection<MedicalDeviceViewModel>();
        private bool anyMedicalDeviceViewModels = false;
        public bool AnyMedicalDeviceViewModels { get => anyMedicalDeviceViewModels; set => SetObservableProperty(ref anyMedicalDeviceViewModels, value); }
        private bool anyMedicalDeviceViewModelReloadable = false;
        /// <summary>
        /// True when at least one device view model reports IsReloadable after its last load.
        /// ShowTryAgain copies this value after a successful load or retry.
        /// </summary>
        public bool AnyMedicalDeviceViewModelReloadable { get => anyMedicalDeviceViewModelReloadable; set => SetObservableProperty(ref anyMedicalDeviceViewModelReloadable, value); }

        /// <summary>
        /// Holds exactly one entry once SetupCommunicationInterface has run.
        /// </summary>
        public ObservableCollection<CommunicationInterfaceModel> CommunicationInterfaces { get; } = new ObservableCollection<CommunicationInterfaceModel>();
        private bool anyCommunicationInterfaces = false;
        public bool AnyCommunicationInterfaces { get => anyCommunicationInterfaces; set => SetObservableProperty(ref anyCommunicationInterfaces, value); }

        private string errorTitle;
        private string errorDescription;
        private bool errorOccurred = false;
        
        /// <summary>
        /// NoErrorOccurred is computed, so this setter raises its change notice by hand.
        /// </summary>
        public bool ErrorOccurred { get => errorOccurred; set { SetObservableProperty(ref errorOccurred, value); OnPropertyChanged(nameof(NoErrorOccurred)); } }
        public bool NoErrorOccurred => !ErrorOccurred;
        public string ErrorTitle { get => errorTitle; set => SetObservableProperty(ref errorTitle, value); }
        public string ErrorDescription { get => errorDescription; set => SetObservableProperty(ref errorDescription, value); }

        private bool showTryAgain = false;
        public bool ShowTryAgain { get => showTryAgain; set => SetObservableProperty(ref showTryAgain, value); }

        public Command TryAgainCommand { get; }
        public Command BackCommand { get; }

        /// <summary>
        /// Shared instance from MedicalDevicesExceptionErrorMapper, built with the common Bluetooth
        /// LE mapper.
        /// </summary>
        private readonly ExceptionErrorMapper exceptionErrorMapper =
            MedicalDevicesExceptionErrorMapper.Instance;
        /// <summary>
        /// Read by the CanExecute of both commands. Change it only through ChangeCanExecute so that
        /// bound controls are told.
        /// </summary>
        private bool canExecute = true;
        /// <summary>
        /// Stays at zero until the first UnloadAsync restarts it and then keeps running, so it
        /// measures the time since the page was last left.
        /// </summary>
        private readonly Stopwatch unloadedStopwatch = new Stopwatch();

        /// <summary>
        /// Once the page has been away longer than this, the next LoadAsync closes it instead of
        /// showing it again. For example, after 90 seconds away, Elapsed exceeds 60 seconds and the
        /// modal is popped.
        /// </summary>
        private readonly TimeSpan unloadedTimespanForGoingBackToRemoteControl = TimeSpan.FromMinutes(1);
        /// <summary>
        /// Set on the first LoadAsync, so a return within the time limit keeps the existing list
        /// rather than building it again.
        /// </summary>
        private bool alreadyLoaded = false;

        public MedicalDevicesDetailViewModel(
            FinetunerUser currentUser,
            RemoteControlSnapshot remoteControlSnapshot,
            IModalNavigation modalNavigation,
            IBluetoothLe bluetoothLe,
            IProcessorBleHandleStorage processorBleHandleStorage,
            IProcessorBatteryInformationService processorBatteryInformationService,
            ICommunicationInterfaceConfiguration communicationInterfaceConfiguration,
            IAnalyticsService analyticsService)
        {
            this.currentUser = currentUser ?? throw new ArgumentNullException(nameof(currentUser));
            this.remoteControlSnapshot = remoteControlSnapshot ?? throw new ArgumentNullException(nameof(remoteControlSnapshot));
            this.modalNavigation = modalNavigation ?? throw new ArgumentNullException(nameof(modalNavigation));
            this.bluetoothLe = bluetoothLe;
            this.processorBleHandleStorage = processorBleHandleStorage;
            this.processorBatteryInformationService = processorBatteryInformationService;
            this.communicationInterfaceConfiguration = communicationInterfaceConfiguration
                ?? throw new ArgumentNullException(nameof(communicationInterfaceConfiguration));
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));

            TryAgainCommand = new Command(async _ => await OnTryAgainCommand(), a => canExecute);
            BackCommand = new Command(async _ => await OnBackCommand(), a => canExecute);

            // Starts busy with both commands disabled, and LoadAsync clears both when it finishes.
            IsBusy = true;
            ChangeCanExecute(false);
        }

        public override async Task LoadAsync(object parameter = null)
        {
            // if we went back and forward from this page, we remain in this page as long as a customer wanted
            if (unloadedStopwatch.Elapsed > unloadedTimespanForGoingBackToRemoteControl)
            {
                // The pop is scheduled on the main thread without being awaited, any exception
                // from it is discarded, and LoadAsync returns at once.
                Device.InvokeOnMainThreadAsync(async () =>
                {
                    try
                    {
                        await modalNavigation.PopAsync();
                    }
                    catch
                    {
                    }
                });

                return;
            }

            // A second call within the same visit does nothing at all, including the analytics
            // event.
            if (alreadyLoaded) return;
            alreadyLoaded = true;
            IsBusy = true;
            ChangeCanExecute(false);

            await Task.Delay(1500);

            await SetupCommunicationInterface();

            try
            {
                // With Bluetooth off, no device view models are built, and the
                // BluetoothLeAdapterException goes to the mapper.
                if (!bluetoothLe.Central.IsEnabled())
                    throw new BluetoothLeAdapterException();

                // Busy is cleared before the device view models are created and loaded, so the
                // busy state does not cover their loading.
                IsBusy = false;
                await SetupMedicalDevicesAsync();
                ResetError();
                // After success, try-again stays visible only while some device can still be
                // reloaded.
                ShowTryAgain = AnyMedicalDeviceViewModelReloadable;
            }
            catch (Exception e)
            {
                // The mapper is handed ShowError, which sets the error fields and shows try-again.
                exceptionErrorMapper.Map(e, ShowError);
            }

            // Tracked after both a success and a mapped failure.
            analyticsService.TrackEvent("ConnectedHardwareScreenOpened");

            ChangeCanExecute(true);
            IsBusy = false;
        }

        public override Task UnloadAsync(object parameter = null)
        {
            // Restart zeroes the stopwatch and starts it again on each unload, so only the latest
            // absence counts.
            unloadedStopwatch.Restart();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads the configured interface again rather than reusing the one read by
        /// SetupCommunicationInterface.
        /// </summary>
        private async Task SetupMedicalDevicesAsync()
        {
            var communicationInterface = await communicationInterfaceConfiguration.GetAsync(currentUser.Id);
            var currentUserCommunicationInterface = communicationInterface;
            var medicalDevices = new List<MedicalDevice>();
            // HasFlag keeps the devices whose CommunicationInterfaces flags include the current
            // interface. When several devices match one side, LastOrDefault keeps the last one in
            // the user's list.
            var leftProcessor = currentUser.MedicalDevices
                .Where(md => md.CommunicationInterfaces.HasFlag(currentUserCommunicationInterface))
                .Where(md => md.Side == Side.Left)
                .LastOrDefault();
            var rightProcessor = currentUser.MedicalDevices
                .Where(md => md.CommunicationInterfaces.HasFlag(currentUserCommunicationInterface))
                .Where(md => md.Side == Side.Right)
                .LastOrDefault();

            if (leftProcessor != null) medicalDevices.Add(leftProcessor);
            if (rightProcessor != null) medicalDevices.Add(rightProcessor);

            var shouldProcessorsShowTroubleshootMessage = true;

            // The relay is listed only in wireless relay mode. If its snapshot says it is
            // disconnected, the processors are built with the troubleshoot message turned off.
            if (currentUserCommunicationInterface == Configuration.CommunicationInterface.CommunicationInterface.WirelessRelay)
            {
                if (currentUser.AudioLink != null) medicalDevices.Add(currentUser.AudioLink);
                if (!remoteControlSnapshot.WirelessRelay.Connected) shouldProcessorsShowTroubleshootMessage = false;
            }

            // For example, devices [left, right, relay] come out as [left, relay, right].
            var orderedMedicalDevices = medicalDevices.OrderBy(md => md, new MedicalDeviceTypeComparer()).ToArray();

            // Clearing first means a retry with an empty list rebuilds it rather than appending to
            // it.
            MedicalDeviceViewModels.Clear();

            foreach (var medicalDevice in orderedMedicalDevices)
            {
                var medicalDeviceViewModel = MedicalDeviceViewModelFactory.Create(
                    currentUserCommunicationInterface,
                    medicalDevice,
                    remoteControlSnapshot,
                    processorBleHandleStorage,
                    processorBatteryInformationService,
                    shouldProcessorsShowTroubleshootMessage);
                MedicalDeviceViewModels.Add(medicalDeviceViewModel);
            }

            AnyMedicalDeviceViewModels = MedicalDeviceViewModels.Any();

            // Loads run one at a time in display order. An exception from one stops the rest and
            // reaches the caller's catch.
            foreach (var medicalDeviceViewModel in MedicalDeviceViewModels)
            {
                await medicalDeviceViewModel.LoadAsync();
            }

            // Computed only after every load has run, because IsReloadable is read from each
            // loaded view model.
            AnyMedicalDeviceViewModelReloadable = MedicalDeviceViewModels.Any(vm => vm.IsReloadable);
        }

        /// <summary>
        /// Reloads only the devices that show troubleshooting and also report IsReloadable, and
        /// leaves the others as they are.
        /// </summary>
        private async Task ReloadFailedMedicalDevicesAsync()
        {
            foreach (var medicalDeviceViewModel in MedicalDeviceViewModels)
            {
                if (medicalDeviceViewModel.IsTroubleshootVisible && medicalDeviceViewModel.IsReloadable)
                {
                    await medicalDeviceViewModel.LoadAsync();
                }
            }

            AnyMedicalDeviceViewModelReloadable = MedicalDeviceViewModels.Any(vm => vm.IsReloadable);
        }

        private async Task SetupCommunicationInterface()
        {
            // Replaces the list with a single model for the configured interface, so
            // AnyCommunicationInterfaces becomes true.
            Configuration.CommunicationInterface.CommunicationInterface selectedCommunicationInterface = await communicationInterfaceConfiguration.GetAsync(currentUser.Id);
            CommunicationInterfaces.Clear();
            CommunicationInterfaces.Add(new CommunicationInterfaceModel(selectedCommunicationInterface));
            AnyCommunicationInterfaces = CommunicationInterfaces.Any();
        }

        /// <summary>
        /// Both commands share one flag, so they are enabled or disabled together. Calling
        /// ChangeCanExecute on each makes bound controls query canExecute again.
        /// </summary>
        private void ChangeCanExecute(bool enable)
        {
            canExecute = enable;
            TryAgainCommand.ChangeCanExecute();
            BackCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Both commands stay disabled for the whole retry, including the 700 ms pause, so taps
        /// during a retry do not start another one.
        /// </summary>
        private async Task OnTryAgainCommand()
        {
            ChangeCanExecute(false);
            await Task.Delay(700);

            try
            {
                if (!bluetoothLe.Central.IsEnabled())
                    throw new BluetoothLeAdapterException();

                ResetError();

                // With no device view models, either because the first setup failed before adding
                // any or because no device matched, a full setup runs. Otherwise only the failed
                // devices are reloaded.
                if (MedicalDeviceViewModels.IsEmpty())
                {
                    await SetupMedicalDevicesAsync();
                }
                else
                {
                    await ReloadFailedMedicalDevicesAsync();
                }

                ShowTryAgain = AnyMedicalDeviceViewModelReloadable;
            }
            catch (Exception e)
            {
                exceptionErrorMapper.Map(e, ShowError);
            }

            ChangeCanExecute(true);
        }

        /// <summary>
        /// The commands are left disabled and the page stays busy while it is popped.
        /// </summary>
        private async Task OnBackCommand()
        {
            IsBusy = true;
            ChangeCanExecute(false);
            await modalNavigation.PopAsync();
        }

        /// <summary>
        /// Callback for the error mapper. Try-again is shown with every error.
        /// </summary>
        private void ShowError(string title, string description)
        {
            ErrorOccurred = true;
            ErrorTitle = title;
            ErrorDescription = description;
            ShowTryAgain = true;
        }

        /// <summary>
        /// Only the flags are cleared, and ErrorTitle and ErrorDescription keep their last values.
        /// </summary>
        private void ResetError()
        {
            ErrorOccurred = false;
            ShowTryAgain = false;
        }
    }
}
