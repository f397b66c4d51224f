using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Configuration.RemoteControl;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Feedback;
using Finetuner.Services.Geolocation;
using Finetuner.Services.Hardware;
using Finetuner.Services.Hardware.Descriptor;
using Finetuner.Services.MoreOptions;
using Finetuner.Services.RemoteControlWidgetOrdering;
using Finetuner.Services.UserService;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views.Base;
using Finetuner.Views.Remote_Control;
using Finetuner.Views.Remote_Control.MedicalDevicesDetail;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;
using Xamarin.Forms;
using MedicalDevice = Finetuner.Models.MedicalDevice;

namespace Finetuner.ViewModels.Remote_Control
{
    /// <summary>
    /// The remote control of the selected user's processors: left, right and combined control
    /// through the 010 controller, the device list with connection and battery, and the
    /// more-options menu (customise cards, rename programs, device details).
    /// </summary>
    public class RemoteControlViewModel : BaseViewModel
    {
        private readonly IGeolocationService geolocationService;
        private readonly IRemoteControlScreenConfiguration remoteControlScreenConfiguration;
        private readonly ICommunicationInterfaceResolver communicationInterfaceResolver;
        private readonly IFeedbackService feedbackService;
        private readonly IUserPermissionsService userPermissionsService;
        private readonly IRemoteControlCustomizationVisibilityService customizationVisibilityService;
        private readonly IAnalyticsService analyticsService;
        private readonly IMoreOptionsService moreOptionsService;
        private readonly IModalNavigation modalNavigation;
        private readonly IFinetunerRemoteControlController remoteController;
        private bool canMoreOptionsCommandExecute = true;

        public RemoteControlViewModel(
            IGeolocationService geolocationService,
            IRemoteControlScreenConfiguration remoteControlScreenConfiguration,
            ICommunicationInterfaceResolver communicationInterfaceResolver,
            IFeedbackService feedbackService,
            IUserManagementService userManagementService,
            IUserPermissionsService userPermissionsService,
            IRemoteControlCustomizationVisibilityService customizationVisibilityService,
            IAnalyticsService analyticsService,
            IMoreOptionsService moreOptionsService,
            IModalNavigation modalNavigation,
            IFinetunerRemoteControlController remoteController,
            FinetunerUser user)
        {
            // The geolocation, screen configuration, feedback, customisation visibility, analytics
            // and more-options services may be null, and each use checks for that. The resolver,
            // permissions service, modal navigation and controller are required.
            this.geolocationService = geolocationService;
            this.remoteControlScreenConfiguration = remoteControlScreenConfiguration;
            this.communicationInterfaceResolver = communicationInterfaceResolver ?? throw new ArgumentNullException(nameof(communicationInterfaceResolver));
            this.feedbackService = feedbackService;
            this.userPermissionsService = userPermissionsService ?? throw new ArgumentNullException(nameof(userPermissionsService));
            this.customizationVisibilityService = customizationVisibilityService;
            this.analyticsService = analyticsService;
            this.moreOptionsService = moreOptionsService;
            this.modalNavigation = modalNavigation ?? throw new ArgumentNullException(nameof(modalNavigation));
            this.remoteController = remoteController ?? throw new ArgumentNullException(nameof(remoteController));

            Title = AppResource.General_RemoteControl_title;

            // A given user (from the drawer) becomes the selected one before the selection is built.
            if (user != null)
                userManagementService.SetCurrentlySelectedUser(user.Id);
            // Its constructor reads the currently selected user id. Without a given user, the
            // stored selection is kept, or the first recipient is used if that user has no
            // devices.
            UserSelectionViewModel = new UserSelectionViewModel(userManagementService);

            SelectedRecipientCommand = new Command(async () => await ActivateProcessorsAsync());
            // The flag is cleared while the menu is open, so a second tap cannot open a second
            // menu.
            OpenMoreOptionsCommand = new Command(async () => await OnOpenMoreOptionsCommand(), () => canMoreOptionsCommandExecute);

            // These handlers copy connection state and battery level into the matching
            // DeviceModel. They tell the sides apart by comparing the sender with the controller's
            // left view model.
            LeftProcessorViewModel.PropertyChanged += OnProcessorViewModelPropertyChanged;
            RightProcessorViewModel.PropertyChanged += OnProcessorViewModelPropertyChanged;
            remoteController.WirelessRelayModel.PropertyChanged += OnWirelessRelayPropertyChanged;
        }

        public UserSelectionViewModel UserSelectionViewModel { get; }

        public SelectableRecipient SelectedRecipient => UserSelectionViewModel.SelectedRecipient;

        public IFinetunerRemoteControlViewModel RemoteControl => remoteController;

        public IProcessorRemoteControlViewModel LeftProcessorViewModel => remoteController.ProcessorLeftViewModel;

        public IProcessorRemoteControlViewModel RightProcessorViewModel => remoteController.ProcessorRightViewModel;

        public IProcessorRemoteControlCombinedViewModel CombinedProcessorViewModel => remoteController.ProcessorCombinedControlViewModel;

        private DeviceModel processorLeft;
        public DeviceModel ProcessorLeft
        {
            get => processorLeft;
            private set => SetObservableProperty(ref processorLeft, value);
        }

        private DeviceModel processorRight;
        public DeviceModel ProcessorRight
        {
            get => processorRight;
            private set => SetObservableProperty(ref processorRight, value);
        }

        private DeviceModel wirelessRelay;
        public DeviceModel WirelessRelay
        {
            get => wirelessRelay;
            private set => SetObservableProperty(ref wirelessRelay, value);
        }

        public ObservableCollection<DeviceModel> Devices { get; } = new ObservableCollection<DeviceModel>();

        public ObservableCollection<ScanningTroubleshootMessage> Messages { get; } = new ObservableCollection<ScanningTroubleshootMessage>();

        private bool hasMenuOptions;
        public bool HasMenuOptions
        {
            get => hasMenuOptions;
            set => SetObservableProperty(ref hasMenuOptions, value);
        }

        public ICommand SelectedRecipientCommand { get; }

        public ICommand OpenMoreOptionsCommand { get; }

        public override async Task LoadAsync(object parameter = null)
        {
            // Removing before adding keeps a single subscription when LoadAsync runs again. Each
            // Resumed event rebuilds the whole screen.
            HardwareManagerService.Instance.Resumed -= OnHardwareResumed;
            HardwareManagerService.Instance.Resumed += OnHardwareResumed;
            analyticsService?.TrackEvent("RemoteControlPageOpened");

            await ActivateProcessorsAsync();

            // A failing feedback dialog is only logged, so the page stays usable.
            try
            {
                if (feedbackService != null)
                    await feedbackService.ShowFeedbackDialogIfConditionsAreMet();
            }
            catch (Exception e)
            {
                PortableLogger.Instance.Error(GetType().Name, e.Message + ":" + e.StackTrace);
            }
        }

        public override async Task UnloadAsync(object parameter = null)
        {
            // After unload, resuming the hardware no longer reactivates processors for a page that
            // is not shown.
            HardwareManagerService.Instance.Resumed -= OnHardwareResumed;

            // The combined modes the user chose are kept for the next visit.
            var user = SelectedRecipient?.User;
            if (user != null && remoteControlScreenConfiguration != null)
            {
                var combined = CombinedProcessorViewModel;
                // The arguments are positional, so reordering the seven flags would store each
                // choice under another mode.
                await remoteControlScreenConfiguration.SaveAsync(user.Id, new Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Configuration(
                    combined.IsVolumeControlInCombinedMode, combined.IsSensitivityControlInCombinedMode,
                    combined.IsSetToDefaultValuesInCombinedMode, combined.IsProgramControlInCombinedMode,
                    combined.IsInputSelectionControlInCombinedMode, combined.IsMicMonitorInCombinedMode,
                    combined.IsStreamingInCombinedMode));
            }

            // Processors are released even when nothing was saved because no user is selected.
            await remoteController.UnsetActiveProcessorsAsync();
        }

        /// <summary>
        /// async void is needed to match the event handler signature. The body of
        /// ActivateProcessorsAsync catches and logs its own errors.
        /// </summary>
        private async void OnHardwareResumed(object sender, EventArgs e) => await ActivateProcessorsAsync();

        /// <summary>
        /// Hands the selected user's processors (one per side, of the resolved communication type)
        /// to the controller, fills the device list and stores where they were used.
        /// </summary>
        private async Task ActivateProcessorsAsync()
        {
            // Every run starts from an empty list and no devices, so devices of a previous user or
            // a previous run never linger.
            IsBusy = true;
            Messages.Clear();
            Devices.Clear();
            ProcessorLeft = ProcessorRight = WirelessRelay = null;

            try
            {
                var user = SelectedRecipient?.User;
                // With no selected user the list is empty, which leads to the no-processor
                // message.
                var userProcessors = user?.GetProcessors(CommunicationInterface.NotDefined).ToList() ?? new List<MedicalDevice>();
                if (!userProcessors.Any())
                {
                    AddMessage(AppResource.General_NoProcessorPairedForUser_error, AppResource.General_PairProcessor_error);
                    await remoteController.UnsetActiveProcessorsAsync();
                    return;
                }

                // Two processors on one side only produce a warning and the run goes on. Because
                // LastOrDefault is used below, the later one in the list is the one controlled.
                if (userProcessors.GroupBy(processor => processor.Side).Any(side => side.Count() > 1))
                    AddMessage(AppResource.General_Error_error, AppResource.RemoteControlPage_ProcessorsLinkedToSameSide_error);

                // The result is a set of flags, tested below with HasFlag and with
                // IsDescriptorOfCommunicationType.
                var communicationInterface = await communicationInterfaceResolver.Resolve(user.Id, userProcessors.Select(processor => processor.Descriptor));
                var processors = new List<ProcessorData>();
                foreach (var side in new[] { Side.Left, Side.Right })
                {
                    var processor = user.GetProcessors(communicationInterface).LastOrDefault(md => md.Side == side);
                    // A side with no processor, or with no descriptor for the resolved interface,
                    // gets no DeviceModel. Its ProcessorLeft or ProcessorRight stays null, so its
                    // property changes are ignored.
                    if (processor == null || !processor.Descriptor.IsDescriptorOfCommunicationType(communicationInterface, out var descriptor))
                        continue;

                    processors.Add(ToProcessorData(processor, descriptor));
                    var deviceModel = new DeviceModel
                    {
                        Id = processor.Id, Side = side, DeviceType = DeviceType.Processor, Name = processor.Name,
                        Icon = processor.Icon, State = ConnectionState.Disconnected
                    };
                    if (side == Side.Left) ProcessorLeft = deviceModel; else ProcessorRight = deviceModel;
                    Devices.Add(deviceModel);
                }

                // The state is copied now because the relay handler only reacts to later changes.
                if (user.AudioLink != null && communicationInterface.HasFlag(CommunicationInterface.WirelessRelay))
                {
                    WirelessRelay = new DeviceModel
                    {
                        Id = user.AudioLink.Id, DeviceType = DeviceType.WirelessRelay, Name = user.AudioLink.Name,
                        Icon = user.AudioLink.Icon, State = remoteController.WirelessRelayModel.ConnectionState, ShowBattery = false
                    };
                    Devices.Add(WirelessRelay);
                }

                // Observers see their devices but control nothing.
                if (userPermissionsService.IsObserver(user.Id))
                {
                    AddMessage(AppResource.General_Error_error, AppResource.RemoteControlPage_NoPermissionRemoteControl_error);
                    // No processors reach the controller, and the more-options menu is not rebuilt
                    // in this case.
                    await remoteController.UnsetActiveProcessorsAsync();
                    return;
                }

                // Without a configuration store, the default Configuration is used.
                var configuration = remoteControlScreenConfiguration == null
                    ? new Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Configuration()
                    : await remoteControlScreenConfiguration.GetAsync(user.Id);
                await remoteController.SetActiveProcessorsAsync(processors, configuration);
                // This must come after ProcessorLeft and ProcessorRight are set, since the rename
                // entry depends on them.
                InitializeMoreOptions(user);

                if (geolocationService != null && geolocationService.CanStoreUserLocation())
                    await geolocationService.StoreLocation(user.Id, Devices.Select(device => device.Id).ToList());
            }
            catch (Exception e)
            {
                // Any failure is logged and shown as the connect message. Devices already added
                // stay in the list.
                PortableLogger.Instance.Error(GetType().Name, e.Message + ":" + e.StackTrace);
                AddMessage(AppResource.General_Error_error, AppResource.RemoteControlPage_BLEUnableToConnect_title);
            }
            finally
            {
                // This runs on every exit, including both early returns.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Null settings give default settings, and null programs or inputs give empty lists, so
        /// the controller never receives null collections.
        /// </summary>
        private static ProcessorData ToProcessorData(MedicalDevice processor, string descriptor)
        {
            var settings = processor.MedicalDeviceSettings ?? new MedicalDeviceSettings();
            return new ProcessorData(
                processor.Side,
                settings.IsVolumeEnabled,
                settings.IsSensitivityEnabled,
                settings.IsDefaultEnabled,
                (processor.Programs ?? new ObservableCollection<Models.Program>()).Select(program => new Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Program(program.Number, program.Label)).ToList(),
                (processor.Inputs ?? new ObservableCollection<Input>()).Select(input => input.Type).ToList(),
                descriptor);
        }

        private void AddMessage(string title, string description) =>
            Messages.Add(new ScanningTroubleshootMessage { MessageTitle = title, MessageDescription = description });

        private void OnProcessorViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any sender other than the left view model is treated as the right one.
            var deviceModel = sender == LeftProcessorViewModel ? ProcessorLeft : ProcessorRight;
            // A side that was skipped during activation has no DeviceModel to update.
            if (deviceModel == null)
                return;

            var viewModel = (IProcessorRemoteControlViewModel)sender;
            // Only connection state and battery level are forwarded; all other property names are
            // ignored.
            if (e.PropertyName == nameof(IProcessorRemoteControlModel.ConnectionState))
                deviceModel.State = viewModel.ConnectionState;
            else if (e.PropertyName == nameof(IProcessorRemoteControlModel.BatteryLevel))
                deviceModel.BatteryLevel = viewModel.BatteryLevel;
        }

        private void OnWirelessRelayPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (WirelessRelay != null && e.PropertyName == nameof(Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Model.IWirelessRelayModel.ConnectionState))
                WirelessRelay.State = remoteController.WirelessRelayModel.ConnectionState;
        }

        /// <summary>
        /// This stays empty until an activation reaches InitializeMoreOptions. Until then the
        /// command does nothing.
        /// </summary>
        private IEnumerable<MoreOptionsEntry> moreOptionsEntries = Enumerable.Empty<MoreOptionsEntry>();

        private void InitializeMoreOptions(FinetunerUser user)
        {
            var entries = new List<MoreOptionsEntry>();

            // Without a visibility service, the customise entry is always shown.
            if (customizationVisibilityService == null || customizationVisibilityService.IsMenuEntryVisible())
                entries.Add(new MoreOptionsEntry(AppResource.RemoteControlPage_CustomizeCards_txt, "OpenRemoteControlCustomizePage",
                    () => modalNavigation.PushAsync(new BaseNavigationPage(new RemoteControlCustomizePage()), true)));

            var permission = userPermissionsService.GetPermissionsForUser(user.Id);
            // Renaming is offered only to administrators of this user, and only when at least one
            // side has a processor.
            if (permission != null && permission.Role == Role.Administrator && (ProcessorLeft != null || ProcessorRight != null))
                entries.Add(new MoreOptionsEntry(AppResource.RemoteControlPage_RenameProgram_txt, "OpenEditProgramNamesPage",
                    () => modalNavigation.PushAsync(new BaseNavigationPage(new EditProgramNamesPage(new long?[] { ProcessorLeft?.Id, ProcessorRight?.Id })), true)));

            entries.Add(new MoreOptionsEntry(AppResource.RemoteControl_CurrentDevice_title, "OpenMedicalDevicesDetailPage",
                () => modalNavigation.PushAsync(new BaseNavigationPage(new MedicalDevicesDetailPage(user, RemoteControlSnapshot.TakeSnapshot(this))), true)));

            moreOptionsEntries = entries;
            // This is always true here, because the device details entry is always added.
            HasMenuOptions = entries.Any();
        }

        private async Task OnOpenMoreOptionsCommand()
        {
            // Returns before the command is disabled, so the flag never stays cleared.
            if (moreOptionsService == null || !moreOptionsEntries.Any())
                return;

            canMoreOptionsCommandExecute = false;
            ((Command)OpenMoreOptionsCommand).ChangeCanExecute();
            try
            {
                // The menu runs the tapped entry's handler itself.
                await moreOptionsService.ShowMoreOptions(moreOptionsEntries);
            }
            finally
            {
                // The finally block re-enables the command even if showing the menu throws.
                canMoreOptionsCommandExecute = true;
                ((Command)OpenMoreOptionsCommand).ChangeCanExecute();
            }
        }
    }
}
