/*
 * Drives the statistics page: it reads usage logs from the selected user's left and right
 * processors over a resolved communication interface, shows them per side, stores them, and checks
 * the user's active goals against them. LoadAsync is the entry point. It takes the user from
 * UserSelectionViewModel, then calls ReadLoggingData to fill LoggingDataLeft and LoggingDataRight,
 * then LoadAndShowGoal, then InitializeMoreOptions. That order matters because the menu reads the
 * goal list that the goal step builds. One canExecute flag gates every command; it is cleared
 * while work runs and set again when the work finishes, and failures during the log request turn
 * into troubleshoot messages or per-side error text through TranslateExceptionToErrorMessage.
 */
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Exceptions;
using Finetuner.Models;
using Finetuner.Models.Goal;
using Finetuner.Resource;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Services.Hardware.Descriptor;
using Finetuner.Services.Hardware.Logging;
using Finetuner.Services.MoreOptions;
using Finetuner.Services.PlatformInfo;
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.Services.UserService;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Dialogs.AchievementDialog.Services;
using Finetuner.ViewModels.Remote_Control;
using Finetuner.ViewModels.Statistics.Helpers.Contracts;
using Finetuner.ViewModels.Statistics.Mappers;
using Finetuner.ViewModels.Statistics.Models;
using Finetuner.ViewModels.Wizard;
using Finetuner.Views.Base;
using Finetuner.Views.Statistics.DeactivateGoal;
using Finetuner.Views.Statistics.History;
using Finetuner.Views.Statistics.SetNewGoal;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Welsarex.Priririo.Finetuner.Core.HardwareManager;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Logging;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.Statistics
{
    /// <summary>
    /// This class is the datasource for displaying statistic page.
    /// This datasource includes data from the datalogging of the processor.
    /// The values are persisted to the backend (DatalogDailySummary).
    /// </summary>
    public class StatisticsViewModel : BaseViewModel
    {
        /// <summary>
        /// The policy flag is recorded first. When the policy is not accepted, the constructor only
        /// posts a troubleshoot message, hides user selection and returns, so the services,
        /// commands, Title and UserSelectionViewModel are not assigned and LoadAsync later stops at
        /// its own policy check. Otherwise each service is null-checked, the commands are wired to
        /// the shared canExecute flag, and the page-opened event is tracked.
        /// </summary>
        public StatisticsViewModel
        (
            IProcessorLoggingService processorLoggingService,
            IBluetoothAvailabilityService bluetoothAvailabilityService,
            ICommunicationInterfaceResolver communicationInterfaceResolver,
            IMoreOptionsService moreOptionsService,
            IUserManagementService userManagementService,
            IUserPermissionsService userPermissionsService,
            IGoalManagementService goalManagementService,
            IAchievementDialogService achievementDialogService,
            IAnalyticsService analyticsService,
            IGoalsHelper goalsHelper,
            IDataLoggingHelper dataLoggingHelper,
            IPlatformInfo platformInfoService,
            INavigation navigationService, 
            IModalNavigation modalNavigationService, 
            IDialog dialogService,
            bool isDataLoggingPolicyAccepted
        )
        {
            this.isDataLoggingPolicyAccepted = isDataLoggingPolicyAccepted;

            if (!isDataLoggingPolicyAccepted)
            {
                // The app's company name is inserted into the resource format string, so the
                // message names the app whose usage policy must be accepted.
                AddTroubleshootMessage(AppResource.General_Error_error, string.Format(AppResource.StatisticsPage_AcceptProcessorUsage_error, CompanyResources.Company_Name_App));
                IsUserSelectionVisible = false;
                return;
            }

            this.processorLoggingService = processorLoggingService ?? throw new ArgumentNullException(nameof(processorLoggingService));
            this.moreOptionsService = moreOptionsService ?? throw new ArgumentNullException(nameof(moreOptionsService));
            // The user management service is not kept in a field; it is only passed to the
            // UserSelectionViewModel created at the end of the constructor.
            var aUserManagementService = userManagementService ?? throw new ArgumentNullException(nameof(userManagementService));
            this.userPermissionsService = userPermissionsService ?? throw new ArgumentNullException(nameof(userPermissionsService));
            this.goalManagementService = goalManagementService ?? throw new ArgumentNullException(nameof(goalManagementService));
            this.achievementDialogService = achievementDialogService ?? throw new ArgumentNullException(nameof(achievementDialogService));
            this.navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            this.modalNavigationService = modalNavigationService ?? throw new ArgumentNullException(nameof(modalNavigationService));
            this.platformInfoService = platformInfoService ?? throw new ArgumentNullException(nameof(platformInfoService));
            this.bluetoothAvailabilityService = bluetoothAvailabilityService ?? throw new ArgumentNullException(nameof(bluetoothAvailabilityService));
            this.communicationInterfaceResolver = communicationInterfaceResolver ?? throw new ArgumentNullException(nameof(communicationInterfaceResolver));
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));
            this.dataLoggingHelper = dataLoggingHelper ?? throw new ArgumentNullException(nameof(dataLoggingHelper));
            this.goalsHelper = goalsHelper ?? throw new ArgumentNullException(nameof(goalsHelper));
            this.dialogService = dialogService ?? throw new ArgumentNullException(nameof(dialogService));

            Title = AppResource.General_Statistics_title;

            // Selecting a user and rescanning both rerun the full LoadAsync pipeline, so switching
            // users rereads that user's processors and goals from scratch.
            UserSelectCommand = new Command
            (
                execute: async () => await LoadAsync(),
                canExecute: () => canExecute
            );

            RescanCommand = new Command
            (
                execute: async () => await LoadAsync(),
                canExecute: () => canExecute
            );

            ShowLeftSideCommand = new Command
            (
                execute: OnShowLeftSideCommand,
                canExecute: () => canExecute
            );
            ShowRightSideCommand = new Command
            (
                execute: OnShowRightSideCommand,
                canExecute: () => canExecute
            );
            // More options needs both its own flag, which InitializeMoreOptions sets from
            // HasMenuOptions, and the shared canExecute flag.
            OpenMoreOptionsCommand = new Command
            (
                execute: async () => await OnOpenMoreOptionsCommand(),
                canExecute: () => canMoreOptionsCommandExecute && canExecute
            );

            UserSelectionViewModel = new UserSelectionViewModel(aUserManagementService);

            analyticsService.TrackEvent("StatisticsPageOpened");
        }

        private readonly IProcessorLoggingService processorLoggingService;
        private readonly IUserPermissionsService userPermissionsService;
        private readonly INavigation navigationService;
        private readonly IModalNavigation modalNavigationService;
        private readonly IBluetoothAvailabilityService bluetoothAvailabilityService;
        private readonly ICommunicationInterfaceResolver communicationInterfaceResolver;
        private readonly IAnalyticsService analyticsService;
        private readonly IMoreOptionsService moreOptionsService;
        private readonly IGoalManagementService goalManagementService;
        private readonly IAchievementDialogService achievementDialogService;
        /// <summary>
        /// A new source is created for each device read inside ReadLoggingData's try block and
        /// cancelled by UnloadAsync; it stays null until the first read reaches that block.
        /// </summary>
        private CancellationTokenSource cancel;
        private readonly bool isDataLoggingPolicyAccepted;
        private readonly IGoalsHelper goalsHelper;
        private readonly IDataLoggingHelper dataLoggingHelper;
        private readonly IPlatformInfo platformInfoService;
        private readonly IDialog dialogService;
        /// <summary>
        /// Filled by LoadAndShowGoal. The deactivate-goal menu entry reads this field when it is
        /// selected, not when the menu is built, so it sees the latest fetched goals.
        /// </summary>
        private IEnumerable<DataLoggingGoal> activeGoals;

        private double progress = 0.0;
        public double Progress
        {
            get => progress;
            set => SetProperty(ref progress, value);
        }

        private FinetunerUser currentlySelectedUser;
        public FinetunerUser CurrentlySelectedUser
        {
            get => currentlySelectedUser;
            set => SetProperty(ref currentlySelectedUser, value);
        }

        /// <summary>
        /// Set only when both a left and a right descriptor match the resolved interface;
        /// IsNecessaryLoggingDataRead then requires data from each side whose logging is enabled.
        /// </summary>
        private bool isBilateral;
        private IEnumerable<MoreOptionsEntry> moreOptionsEntries;
        /// <summary>
        /// Shared gate for all five commands. Change it only through ChangeCommandsCanExecute, so
        /// that the bound controls query CanExecute again.
        /// </summary>
        private bool canExecute = true;
        private bool canMoreOptionsCommandExecute = true;
        /// <summary>
        /// Animation duration paired with Progress; ReadLoggingData switches it between 500 and
        /// 10000 as the read advances.
        /// </summary>
        private int progressDuration = 800;

        public int ProgressDuration
        {
            get => progressDuration;
            set => SetProperty(ref progressDuration, value);
        }

        /// <summary>
        /// Filled by AddTroubleshootMessage and cleared at the start of each ReadLoggingData, so
        /// messages from earlier runs do not pile up.
        /// </summary>
        public ObservableCollection<ScanningTroubleshootMessage> SystemTroubleshootMessages { get; } = new ObservableCollection<ScanningTroubleshootMessage>();
        
        public UserSelectionViewModel UserSelectionViewModel { get; }
        
        private bool hasMenuOptions;
        public bool HasMenuOptions
        {
            get => hasMenuOptions;
            set => SetObservableProperty(ref hasMenuOptions, value);
        }
        
        private bool isUserSelectionVisible;
        public bool IsUserSelectionVisible
        {
            get => isUserSelectionVisible;
            set => SetProperty(ref isUserSelectionVisible, value);
        }

        private bool areLeftValueIndicatorsEnabled;
        public bool AreLeftValueIndicatorsEnabled
        {
            get => areLeftValueIndicatorsEnabled;
            set => SetProperty(ref areLeftValueIndicatorsEnabled, value);
        }

        private bool areRightValueIndicatorsEnabled;
        public bool AreRightValueIndicatorsEnabled
        {
            get => areRightValueIndicatorsEnabled;
            set => SetProperty(ref areRightValueIndicatorsEnabled, value);
        }

        private bool isSystemTroubleshootVisible;
        public bool IsSystemTroubleshootVisible
        {
            get => isSystemTroubleshootVisible;
            set => SetProperty(ref isSystemTroubleshootVisible, value);
        }

        private bool isDataLoggginRead;
        public bool IsDataLoggingRead
        {
            get => isDataLoggginRead;
            set => SetProperty(ref isDataLoggginRead, value);
        }

        private bool isProcessorSelectionVisible;
        public bool IsProcessorSelectionVisible
        {
            get => isProcessorSelectionVisible;
            set => SetProperty(ref isProcessorSelectionVisible, value);
        }

        private bool isTryAgainVisible;
        public bool IsTryAgainVisible
        {
            get => isTryAgainVisible;
            set => SetProperty(ref isTryAgainVisible, value);
        }

        /// <summary>
        /// Per-side data and error state. Each is reset at the start of every read and filled by
        /// PopulateLoggingData when a log with that side's descriptor arrives.
        /// </summary>
        public ProcessorLoggingEntryViewModel LoggingDataLeft { get; } = new ProcessorLoggingEntryViewModel(Side.Left);
        public ProcessorLoggingEntryViewModel LoggingDataRight { get; } = new ProcessorLoggingEntryViewModel(Side.Right);

        /// <summary>
        /// LoadAndShowGoal clears this collection and then replaces it with a new instance, so the
        /// setter raises a change notification for the whole list.
        /// </summary>
        private ObservableCollection<GoalProgressViewModel> activeGoalsProgress = new ObservableCollection<GoalProgressViewModel>();
        public ObservableCollection<GoalProgressViewModel> ActiveGoalsProgress
        {
            get => activeGoalsProgress;
            set => SetProperty(ref activeGoalsProgress, value);
        }

        private double goalProgressAverageValue;
        public double GoalProgressAverageValue
        {
            get => goalProgressAverageValue;
            set => SetProperty(ref goalProgressAverageValue, value);
        }

        //****Commands ****

        public ICommand UserSelectCommand { get; }
        public ICommand OpenMoreOptionsCommand { get; }
        public ICommand ShowLeftSideCommand { get; }
        public ICommand ShowRightSideCommand { get; }
        public ICommand RescanCommand { get; } 

        /// <summary>
        /// Only the more-options command depends on this flag, and it is asked again right away.
        /// </summary>
        private void ChangeMoreOptionsCommandExecute(bool value)
        {
            canMoreOptionsCommandExecute = value;
            ((Command)OpenMoreOptionsCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Updates the shared flag and raises CanExecuteChanged on the side, rescan and user-select
        /// commands, so their bound controls refresh immediately.
        /// </summary>
        private void ChangeCommandsCanExecute(bool value)
        {
            canExecute = value;
            ((Command)ShowRightSideCommand).ChangeCanExecute();
            ((Command)ShowLeftSideCommand).ChangeCanExecute();
            ((Command)RescanCommand).ChangeCanExecute();
            ((Command)UserSelectCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Ignored while IsBusy. Commands are disabled while the dialog is shown and enabled again
        /// only when the user closes it or the system dismisses it; any other dialog result leaves
        /// them disabled.
        /// </summary>
        private async Task OnOpenMoreOptionsCommand()
        {
            if (IsBusy)
                return;

            ChangeCommandsCanExecute(false);
            var result = await moreOptionsService.ShowMoreOptions(moreOptionsEntries);

            if (result.DialogResult == MoreOptionsDialogResult.UserClosed
                || result.DialogResult == MoreOptionsDialogResult.SystemDismissed)
            {
                ChangeCommandsCanExecute(true);
            }
        }

        /// <summary>
        /// Makes left the visible side. The Try Again button follows the left entry's HasError, and
        /// only the left value indicators are enabled. Commands are disabled during the switch and
        /// enabled again at the end.
        /// </summary>
        private void OnShowLeftSideCommand()
        {
            ChangeCommandsCanExecute(false);
            IsTryAgainVisible = LoggingDataLeft.HasError;
            LoggingDataLeft.IsSelected = true; 
            LoggingDataRight.IsSelected = false;
            AreLeftValueIndicatorsEnabled = true;
            AreRightValueIndicatorsEnabled = false;
            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// Mirrors the left handler: right becomes selected, Try Again follows the right entry's
        /// error, and only the right indicators are enabled.
        /// </summary>
        private void OnShowRightSideCommand()
        {
            ChangeCommandsCanExecute(false);
            IsTryAgainVisible = LoggingDataRight.HasError;
            LoggingDataLeft.IsSelected = false;
            LoggingDataRight.IsSelected = true;
            AreLeftValueIndicatorsEnabled = false;
            AreRightValueIndicatorsEnabled = true;
            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// IsBusy is set first and cleared on every return path. When the policy is not accepted or
        /// there are no recipients, nothing is read and the commands keep whatever state they had.
        /// </summary>
        public override async Task LoadAsync(object parameter = null)
        {
            IsBusy = true;

            if (!isDataLoggingPolicyAccepted)
            {
                IsBusy = false;
                return;
            }

            if (!UserSelectionViewModel.AllRecipients.Any())
            {
                IsBusy = false;
                return;
            }

            CurrentlySelectedUser = UserSelectionViewModel.SelectedRecipient.User;
            // User selection is shown only when there is someone besides the main user to choose.
            IsUserSelectionVisible = UserSelectionViewModel.IsSelectableUserNotJustMainUser;

            await ReadLoggingData();

            // Decides whether the logged data is complete enough to evaluate goals and to offer
            // the administrator menu entries.
            bool areAllEnabledProcessorsRead = IsNecessaryLoggingDataRead
            (
                LoggingDataLeft.Data,
                LoggingDataRight.Data,
                LoggingDataLeft.IsDataLoggingEnabled,
                LoggingDataRight.IsDataLoggingEnabled,
                isBilateral
            );

            // Goals must load before the menu is built, because the deactivate entry is offered
            // only when ActiveGoalsProgress is not empty.
            await LoadAndShowGoal(LoggingDataLeft.Data, LoggingDataRight.Data, areAllEnabledProcessorsRead);
            InitializeMoreOptions(areAllEnabledProcessorsRead);

            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }

        //Check if necessary logging data is read
        private static bool IsNecessaryLoggingDataRead
        (
            ProcessorLoggingData leftProcessorLoggingData,
            ProcessorLoggingData rightProcessorLoggingData,
            bool isLeftProcessorLoggingEnabled,
            bool isRightProcessorLoggingEnabled,
            bool isBilateral
        )
        {
            // For a bilateral pair, a side whose logging is enabled but whose data is missing
            // makes the result false. Example: bilateral, left data read, right data null with
            // right logging enabled gives false; the same case with right logging disabled falls
            // through to the next check.
            if (isBilateral && ((leftProcessorLoggingData == null && isLeftProcessorLoggingEnabled)
                                || (rightProcessorLoggingData == null && isRightProcessorLoggingEnabled)))
                return false;
            
            // Whether bilateral or not, at least one side must have data. Example: a unilateral
            // left with data and a null right gives true; both null gives false.
            if (leftProcessorLoggingData == null && rightProcessorLoggingData == null) return false;

            return true;
        }
		
        //Check if bilateral operation is supported
        private bool ArePairedProcessorsSupported(IEnumerable<MedicalDevice> userProcessors)
        {
            // Returns true as soon as any processor is one of the two listed types, so a pair with
            // one supported device passes. An empty list gives false.
            foreach (var device in userProcessors)
            {
                switch (device.ProcessorType)
                {
                    case ProcessorType.Opus4:
                    case ProcessorType.Button3:
                        return true;
                }
            }
            return false;
        }

        //Show message when no device is found
        private void ShowNoDevicesError()
        {
            AddTroubleshootMessage(AppResource.General_NoProcessorPairedForUser_error, AppResource.General_PairProcessor_error);
        }

        //GetProcessor (left or right) with chosen Communication interface
        private MedicalDevice GetProcessor
        (
            IEnumerable<MedicalDevice> userProcessors,
            Side side,
            CommunicationInterface communicationInterface,
            out string processorDescriptor
        )
        {
            // Cleared first, so every null return also leaves the out value null; ReadLoggingData
            // relies on that to leave the side out of the request.
            processorDescriptor = null;

            // If several processors share a side, the last one in the sequence is used.
            var processor = userProcessors.LastOrDefault(md => md.Side == side);
            if (processor == null)
                return null;

            // A processor whose descriptor does not belong to the resolved interface counts as
            // absent for that side.
            if (!processor.Descriptor.IsDescriptorOfCommunicationType(communicationInterface, out var descriptor))
                return null;

            processorDescriptor = descriptor;
            return processor;
        }

        private async Task PopulateLoggingData(long userId, ProcessorLoggingEntryViewModel loggingEntryViewModel, MedicalDevice processor,
            GetProcessorsLoggingDataResponse log, CancellationToken cancellationToken)
        {
            // The side is marked available even when an error follows, so it can still be selected
            // and show its error text.
            loggingEntryViewModel.IsAvailable = true;

            // An exception carried in the response becomes error text on this side only, and
            // nothing is stored for it.
            if (log.Exception != null)
            {
                TranslateExceptionToErrorMessage(log.Exception, out var errorTitle, out var errorMessage, out var enableRetry);
                loggingEntryViewModel.ErrorTitle = errorTitle;
                loggingEntryViewModel.ErrorMessage = errorMessage;
                IsTryAgainVisible = enableRetry;
                return;
            }

            // Corrupted data and data with logging disabled are neither shown nor stored.
            if (log.Data.IsCorrupted)
            {
                loggingEntryViewModel.ErrorTitle = AppResource.General_Error_error;
                loggingEntryViewModel.ErrorMessage = AppResource.StatisticsPage_DataLoggingCorrupted_error;
                return;
            }

            // Only this branch clears IsDataLoggingEnabled. That lets IsNecessaryLoggingDataRead
            // accept a bilateral pair in which this side has no data.
            if (!log.Data.IsLoggingEnabled)
            {
                loggingEntryViewModel.IsDataLoggingEnabled = false;
                loggingEntryViewModel.ErrorTitle = AppResource.General_Error_error;
                loggingEntryViewModel.ErrorMessage = AppResource.StatisticsPage_DataloggingDisabled_error;
                return;
            }

            // Program labels come from the stored processor's programs, matched by number 1 to 4;
            // a missing processor or program leaves that name null.
            log.Data.Program1Name = processor?.Programs.FirstOrDefault(p => p.Number == 1)?.Label;
            log.Data.Program2Name = processor?.Programs.FirstOrDefault(p => p.Number == 2)?.Label;
            log.Data.Program3Name = processor?.Programs.FirstOrDefault(p => p.Number == 3)?.Label;
            log.Data.Program4Name = processor?.Programs.FirstOrDefault(p => p.Number == 4)?.Label;
            // A program counts as active only when the processor and its settings exist and that
            // program's flag is true.
            log.Data.IsProgram1Active = processor?.MedicalDeviceSettings?.IsProgram1Enabled is true && processor.MedicalDeviceSettings.IsProgram1Enabled;
            log.Data.IsProgram2Active = processor?.MedicalDeviceSettings?.IsProgram2Enabled is true && processor.MedicalDeviceSettings.IsProgram2Enabled;
            log.Data.IsProgram3Active = processor?.MedicalDeviceSettings?.IsProgram3Enabled is true && processor.MedicalDeviceSettings.IsProgram3Enabled;
            log.Data.IsProgram4Active = processor?.MedicalDeviceSettings?.IsProgram4Enabled is true && processor.MedicalDeviceSettings.IsProgram4Enabled;

            // Data is assigned before storing, so the side shows it even if storing fails. A
            // storing exception propagates to the catch in ReadLoggingData and becomes a
            // page-level message.
            loggingEntryViewModel.Data = log.Data;

            await processorLoggingService.StoreLoggingData(userId, log.Data, log.DataRaw, cancel.Token, 1500);
        }

        //Error Code and messages 
        private void TranslateExceptionToErrorMessage(Exception exception, out string errorTitle, out string errorMessage, out bool enableRetry)
        {
            // The defaults give a generic error with retry allowed. Only the not-supported case
            // turns retry off, and any exception type or error code not matched below keeps the
            // defaults.
            enableRetry = true;
            errorTitle = AppResource.General_Error_error;
            errorMessage = AppResource.General_Failed_error;

            switch (exception)
            {
                case NotSupportedException _:
                    errorTitle = AppResource.General_ProcessorNotSupported_error;
                    errorMessage = AppResource.StatisticsPage_DataloggingNotSupported_error;
                    enableRetry = false;
                    break;
                // Relay open failures always use the relay brand name as the title; an error code
                // not listed keeps the generic message.
                case WirelessRelayOpenException relayOpenException:
                    errorTitle = CompanyResources.Company_Name_AudioLink;
                    switch (relayOpenException.ErrorCode)
                    {
                        case WirelessRelayOpenFailureErrorCode.FailedToOpenUnderlyingConnection:
                            errorMessage = AppResource.General_ConnectionFailed_Instruction_error;
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToRetrieveDeviceInformation:
                            errorMessage = string.Format(AppResource.General_AudioLinkAlreadyInUse_error, CompanyResources.Company_Name_AudioLink);
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToCommunicate:
                            errorMessage = string.Format(AppResource.General_AudioLinkCommunication_error, CompanyResources.Company_Name_AudioLink);
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToAuthenticate:
                            errorMessage = AppResource.General_ConnectionFailed_Instruction_error;
                            break;
                        case WirelessRelayOpenFailureErrorCode.FailedToRetrieveKey:
                            errorMessage = AppResource.General_ConnectInternet_error;
                            break;
                    }
                    break;
                // Only the wrong-state code changes the title. A command timeout keeps the generic
                // title with a not-reachable message, and other codes keep both defaults.
                case WirelessRelayRequestException relayRequestException:
                    switch (relayRequestException.ErrorCode)
                    {
                        case Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
                            .Communication.Packets.WirelessRelayErrorCode.WrongSystemState:
                            errorTitle = CompanyResources.Company_Name_AudioLink;
                            errorMessage = string.Format(AppResource.General_OperationFailedStreamingAudio_error, CompanyResources.Company_Name_AudioLink);
                            break;
                        case Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.
                            Communication.Packets.WirelessRelayErrorCode.CommandTimeout:
                            errorMessage = AppResource.General_DeviceNotReachable_error;
                            break;
                    }
                    break;
                // Device manager errors keep the generic title and only replace the message for
                // the listed error codes.
                case FinetunerMedicalDeviceManagerRequestException deviceManagerException:
                    switch (deviceManagerException.ErrorCode)
                    {
                        case FinetunerMedicalDeviceManagerRequestError.BluetoothAdapterOff:
                            errorMessage = AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt;
                            break;
                        case FinetunerMedicalDeviceManagerRequestError.WirelessRelayNotAvailable:
                            errorMessage = string.Format(AppResource.General_AudioLinkNotAvailable_error, CompanyResources.Company_Name_AudioLink);
                            break;
                        case FinetunerMedicalDeviceManagerRequestError.ProcessorIdMismatch:
                            errorMessage = AppResource.General_ProcessorNotAvailableIDMismatch_error;
                            break;
                        case FinetunerMedicalDeviceManagerRequestError.ProcessorNotPaired:
                            errorMessage = AppResource.General_ProcessorNotAvailableNotPaired_error;
                            break;
                        case FinetunerMedicalDeviceManagerRequestError.ProcessorBleBondingInformationMissing:
                            // The wording depends on the platform; on any platform other than
                            // Android or iOS the generic message stays.
                            switch (platformInfoService.Platform)
                            {
                                case Platform.Android:
                                    errorMessage = AppResource.General_CannotConnectBLENewPhoneLocation_error;
                                    break;
                                case Platform.iOS:
                                    errorMessage = AppResource.General_CannotConnectBLENewPhone_error;
                                    break;
                            }
                            break;
                        case FinetunerMedicalDeviceManagerRequestError.ProcessorBleNotConnectable:
                            switch (platformInfoService.Platform)
                            {
                                case Platform.Android:
                                    errorMessage = AppResource.General_CannotConnectBLELocation_error;
                                    break;
                                case Platform.iOS:
                                    errorMessage = AppResource.General_CannotConnectBLE_error;
                                    break;
                            }
                            break;
                    }
                    break;
            }
        }

        //Add troubles for connection
        private void AddTroubleshootMessage(string title, string description)
        {
            // Adding a message also makes the troubleshoot area visible. Messages accumulate until
            // ReadLoggingData clears them at the start of the next read.
            SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage()
            {
                MessageTitle = title,
                MessageDescription = description
            });
            IsSystemTroubleshootVisible = true;
        }

        // More options
        private void InitializeMoreOptions(bool areAllEnabledProcessorsRead)
        {
            // Any exception while building the menu is swallowed. If it happens before the entries
            // are assigned, the previous entries and HasMenuOptions stay, and the command is
            // enabled from that older value.
            try
            {
                // Only an administrator of the selected user gets the set-goal and deactivate
                // entries; a null permission counts as non-admin.
                var permission = userPermissionsService.GetPermissionsForUser(CurrentlySelectedUser.Id);
                var moreOptionsEntriesList = new List<MoreOptionsEntry>();
                var isAdmin = permission != null && permission.Role == Role.Administrator;

                if (isAdmin && areAllEnabledProcessorsRead)
                {
                    // The usage data is captured when the menu is built, while the user id is read
                    // only when the entry is selected.
                    var availableUsageDataList = new List<ProcessorLoggingData>
                    {
                        LoggingDataLeft.Data, LoggingDataRight.Data
                    }.ToProcessorUsageData();

                    var setNewGoalMenuEntry = new MoreOptionsEntry
                    (
                        title: AppResource.StatisticsPage_Goal_Set_txt,
                        automationId: "OpenSetNewGoalPageButton",
                        selectHandler: async () =>
                        {
                            var page = new BaseNavigationPage(
                                new SetNewGoalPage
                                (
                                    dialogService,
                                    modalNavigationService,
                                    availableUsageDataList,
                                    dataLoggingHelper,
                                    CurrentlySelectedUser.Id
                                )
                            );

                            await modalNavigationService.PushAsync(page, true);
                        }
                    );
                    
                    moreOptionsEntriesList.Add(setNewGoalMenuEntry);
                }

                //* We can now show the 'Goal History' menu item even if there are no logged goal for current user
                if (LoggingDataLeft.HasData || LoggingDataRight.HasData)
                {
                    // History needs logged data on at least one side, whatever the role or goal
                    // state.
                    var goalHistoryMenuEntry = new MoreOptionsEntry
                    (
                        title: AppResource.StatisticsPage_Goal_History_txt,
                        automationId: "OpenHistory",
                        selectHandler: async () =>
                        {
                            var page = new GoalHistoryPage(CurrentlySelectedUser.Id);
                            await navigationService.PushAsync(page, true);
                        }
                    );
                    
                    moreOptionsEntriesList.Add(goalHistoryMenuEntry);
                }

                // Also needs the goal list that LoadAndShowGoal filled earlier in the same
                // LoadAsync run.
                if (isAdmin && areAllEnabledProcessorsRead && ActiveGoalsProgress.Any())
                {
                    var deleteGoalMenuEntry = new MoreOptionsEntry
                    (
                        title: AppResource.StatisticsPage_Goal_Deactivate_txt,
                        automationId: "OpenDeleteGoalPageButton",
                        selectHandler: async () =>
                        {
                            var page = new BaseNavigationPage(
                                new DeactivateGoalPage
                                (
                                    modalNavigationService,
                                    dialogService,
                                    goalManagementService,
                                    analyticsService,
                                    activeGoals
                                )
                            );

                            await modalNavigationService.PushAsync(page, true);
                        }
                    );
                    
                    moreOptionsEntriesList.Add(deleteGoalMenuEntry);
                }

                //* Check if menu options contain any data
                moreOptionsEntries = moreOptionsEntriesList.ToArray();
                // An empty list disables the more-options command through HasMenuOptions below.
                HasMenuOptions = moreOptionsEntries.Any();
            }
            catch (Exception)
            {
                /* Ignoring this exception. Assume we don't offer some of the menu options */
            }

            // Runs after the try block, so the command state is refreshed even when building the
            // menu failed.
            ChangeMoreOptionsCommandExecute(HasMenuOptions);
        }
        
        //Check goals
        private async Task LoadAndShowGoal
        (
            ProcessorLoggingData leftProcessorLoggingData,
            ProcessorLoggingData rightProcessorLoggingData,
            bool areProcessorsRead)
        {
            // Cleared first, so a skipped or failed load shows no goals left over from a previous
            // user or read.
            ActiveGoalsProgress.Clear();

            if (!areProcessorsRead)
                return;

            // Built from both sides even when one of them is null; the nulls are passed on to
            // ToProcessorUsageData.
            var processorsUsageData = new[]
            {
                leftProcessorLoggingData, rightProcessorLoggingData
            }.ToProcessorUsageData();

            try
            {
                // Any failure below, including the exception for no active goals, is swallowed and
                // leaves the list empty.
                activeGoals = await goalManagementService.GetActiveGoalsAsync(currentlySelectedUser.Id);

                if (activeGoals.Any())
                {
                    // The helper returns three sets: goals with recalculated averages for display,
                    // goals that gained new achievements, and goals listed as fixed, whose initial
                    // values are written back.
                    var (UpdatedGoals, GoalsWithNewAchievements, FixedGoals) =
                        goalsHelper.UpdateAverageUsageAndAchivements(processorsUsageData, activeGoals);

                    if (FixedGoals.Any())
                        await goalManagementService.UpdateInitialValuesForGoalsAsync(FixedGoals);

                    // New achievements are saved before their dialogs are shown, so closing a
                    // dialog does not depend on the save.
                    if (GoalsWithNewAchievements.Any())
                    {
                        await goalManagementService.UpdateAchievementsAsync(GoalsWithNewAchievements);
                        await ShowNewAchievementsAsync(GoalsWithNewAchievements);
                    }

                    // Sorted by target data type, so the goals appear in the same order on every
                    // load.
                    var sortedGoals = UpdatedGoals.OrderBy(goal => goal.TargetDataType);

                    // Each goal shows the user's name, its target and current average in hours,
                    // and its highest achievement level.
                    ActiveGoalsProgress = new ObservableCollection<GoalProgressViewModel>(
                        sortedGoals.Select(dataLoggingGoal =>
                            new GoalProgressViewModel
                            (
                                CurrentlySelectedUser.FullName,
                                dataLoggingGoal.TargetDataType,
                                dataLoggingGoal.TargetAverageValueHoursPerDay,
                                dataLoggingGoal.CurrentAverageUsageInHours,
                                dataLoggingGoal.Achievements
                                    .Max(achievement => achievement.AchievementLevel)
                            )
                        )
                    );
                }
            }
            catch (NoActiveGoalsFoundException)
            {
                /* Fail silently (expected exception) */
                /* Ignoring this exception. Not displaying anything when there are no active goals */
            }
            catch (Exception)
            {
                /* Fail silently */
                /* Ignoring this exception. Not displaying anything when there are no active goals */
            }
        }
        
        /// <summary>
        /// The dialogs are shown one at a time, each awaited before the next, and each counts as
        /// one analytics event.
        /// </summary>
        private async Task ShowNewAchievementsAsync(IEnumerable<DataLoggingGoal> goalsAchieved)
        {
            foreach (var goal in goalsAchieved)
            {
                await achievementDialogService.Show
                (
                    goal.Achievements.Max(achievement => achievement.AchievementLevel),
                    goal.TargetDataType
                );
                analyticsService.TrackEvent("GoalAchievementReached");
            }
        }
        
        /// <summary>
        /// Cancels any running read and dismisses the achievement dialogs. Errors from either are
        /// ignored, so the base unload always runs.
        /// </summary>
        public override async Task UnloadAsync(object parameter = null)
        {
            try
            {
                cancel?.Cancel();
                await achievementDialogService?.DissmissDialogs();
            }
            catch (Exception)
            {
                /* Fail silently */
            }

            await base.UnloadAsync(parameter);
        }

        //Update the progress bar
        public async Task ReadLoggingData()
        {
            // All commands stay disabled until one of the exits below enables them again.
            ChangeCommandsCanExecute(false);

            AreLeftValueIndicatorsEnabled = false;
            AreRightValueIndicatorsEnabled = false;

            // Reset for every read and set again only when both descriptors are found.
            isBilateral = false;

            //Show Progress
            ProgressDuration = 500;
            // The 500 duration here matches the 500 delay that follows.
            Progress = 0;
            await Task.Delay(500); //wait that the progressbar reset before to restart

            // Clears the previous run's messages, error flags and side data before any check below
            // can add new ones.
            SystemTroubleshootMessages.Clear();
            IsSystemTroubleshootVisible = false;
            IsTryAgainVisible = false;
            IsDataLoggingRead = false;
            IsProcessorSelectionVisible = false;

            LoggingDataLeft.Reset();
            LoggingDataRight.Reset();
            

            // A Bluetooth check that fails is the only early exit that offers Try Again.
            if (!await bluetoothAvailabilityService.IsBluetoothOn())
            {
                AddTroubleshootMessage(AppResource.General_NoBluetooth_error, AppResource.ConnectionWizard_ScanningPage_TurnOnBluetooth_txt);
                IsTryAgainVisible = true;
                ChangeCommandsCanExecute(true);
                return;
            }

            var userId = CurrentlySelectedUser.Id;

            // Only processor-type devices count. A null device list gives null, which is handled
            // below the same way as an empty list.
            IEnumerable<MedicalDevice> userProcessors = CurrentlySelectedUser.MedicalDevices?
                .Where(d => d.Type == MedicalDeviceType.Processor)
                .ToArray();

            if (userProcessors == null || !userProcessors.Any())
            {
                ShowNoDevicesError();
                ChangeCommandsCanExecute(true);
                return;
            }

            // The interface is resolved from the descriptors of all the user's processors;
            // NotDefined stops the read with a generic error.
            var communicationInterface = await communicationInterfaceResolver.Resolve(userId, userProcessors.Select(d => d.Descriptor));

            if (communicationInterface == CommunicationInterface.NotDefined)
            {
                AddTroubleshootMessage(AppResource.General_Error_error, AppResource.General_Failed_error);
                IsSystemTroubleshootVisible = true;
                ChangeCommandsCanExecute(true);
                return;
            }

            // Support is checked on the full processor list before it is narrowed to the resolved
            // interface.
            if (!ArePairedProcessorsSupported(userProcessors))
            {
                AddTroubleshootMessage(AppResource.General_ProcessorNotSupported_error, AppResource.StatisticsPage_DataloggingNotSupported_error);
                IsSystemTroubleshootVisible = true;
                ChangeCommandsCanExecute(true);
                return;
            }

            // Narrowed to processors reachable over the resolved interface; the left and right
            // lookups below use this list.
            userProcessors = CurrentlySelectedUser.GetProcessors(communicationInterface);

            var leftProcessor = GetProcessor(userProcessors, Side.Left, communicationInterface, out var leftDescriptor);

            var rightProcessor = GetProcessor(userProcessors, Side.Right, communicationInterface, out var rightDescriptor);

            #region Descriptors

            // Only sides with a matching descriptor are requested, so a single descriptor means a
            // one-sided read.
            var descriptors = new List<string>();
            if (leftDescriptor != null) descriptors.Add(leftDescriptor);
            if (rightDescriptor != null) descriptors.Add(rightDescriptor);
            if (leftDescriptor != null && rightDescriptor != null) isBilateral = true;

            if (!descriptors.Any())
            {
                ShowNoDevicesError();
                ChangeCommandsCanExecute(true);
                return;
            }

            #endregion

            try
            {
                // While the request runs, the bar moves toward 0.8 with the 10000 duration; once
                // the logs are processed it is set to 1 with 500.
                ProgressDuration = 10000;
                Progress = 0.8;
                // A fresh source for each read, so UnloadAsync cancels the latest one.
                cancel = new CancellationTokenSource();

                var logs = await processorLoggingService.GetLoggingData(descriptors, cancel.Token);

                // Logs are matched to sides by descriptor. A log matching neither side is ignored,
                // and a side without a log is not marked available here.
                foreach (var log in logs.ToArray())
                {
                    if (leftDescriptor != null && leftDescriptor == log.ProcessorDescriptor)
                    {
                         await PopulateLoggingData(userId, LoggingDataLeft, leftProcessor, log, cancel.Token);
                    }
                    else if (rightDescriptor != null && rightDescriptor == log.ProcessorDescriptor)
                    {
                        await PopulateLoggingData(userId, LoggingDataRight, rightProcessor, log, cancel.Token);
                    }
                }

                ProgressDuration = 500;
                Progress = 1;
                
                //Smallest animation
                await Task.Delay(600);

                // The read is flagged done only on this path; the early exits and the catch leave
                // it false.
                IsDataLoggingRead = true;

                // Left is preferred as the first selected side. The side switch is shown only when
                // both sides are available.
                if (LoggingDataLeft.IsAvailable)
                    LoggingDataLeft.IsSelected = true; 
                else if (LoggingDataRight.IsAvailable)
                    LoggingDataRight.IsSelected = true;

                IsProcessorSelectionVisible = LoggingDataLeft.IsAvailable && LoggingDataRight.IsAvailable;
            }
            catch (Exception e)
            {
                // A failure of the whole request, or one thrown while filling or storing a side,
                // becomes a page-level troubleshoot message.
                TranslateExceptionToErrorMessage(e, out var errorTitle, out var errorMessage, out var enableRetry);
                IsTryAgainVisible = enableRetry;
                AddTroubleshootMessage(errorTitle, errorMessage);
            }
            
            // This overwrites the retry flag set in the catch block and in PopulateLoggingData, so
            // the final Try Again state follows the selected side's error; when neither side is
            // available the flag set earlier is kept.
            IsTryAgainVisible = LoggingDataLeft.IsAvailable ? LoggingDataLeft.HasError : LoggingDataRight.IsAvailable ? LoggingDataRight.HasError : IsTryAgainVisible;
            // The value indicators follow whichever side ended up selected; neither is enabled
            // when no side was selected.
            AreLeftValueIndicatorsEnabled = LoggingDataLeft.IsSelected;
            AreRightValueIndicatorsEnabled = LoggingDataRight.IsSelected;
            ChangeCommandsCanExecute(true);
        }
    }
}
