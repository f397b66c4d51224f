using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Analytics;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Navigation;
using Finetuner.Views.Wizard;
using Welsarex.Asgard.Backend.ApiClient;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Wizard
{
    /// <summary>
    /// Wizard step after scanning: the processors read by the scan are split into new ones, which
    /// can be chosen one at a time and handed to the owners page, and ones already linked to a
    /// user, for whose owner a managing request can be sent.
    /// </summary>
    public class ProcessorsViewModel : BaseViewModel
    {
        private readonly List<ScannedMedicalDevice> scannedMedicalDevices;
        private readonly CommunicationInterface scannedCommunicationInterface;
        private readonly ICommunicationInterfaceConfiguration communicationInterfaceConfiguration;
        private readonly IAnalyticsService analyticsService;

        private SelectableMedicalDevice selectedProcessor;
        private bool areThereUnknownProcessors;
        private bool areThereKnownProcessors;
        private bool isSystemTroubleshootVisible;
        private bool commandsCanExecute = true;
        private bool isLoaded;

        public ProcessorsViewModel(List<ScannedMedicalDevice> scannedMedicalDevices, CommunicationInterface scannedCommunicationInterface,
            ICommunicationInterfaceConfiguration communicationInterfaceConfiguration, IAnalyticsService analyticsService)
        {
            // The list is kept and read again on every sort, including after Try again.
            this.scannedMedicalDevices = scannedMedicalDevices ?? throw new ArgumentNullException(nameof(scannedMedicalDevices));
            this.scannedCommunicationInterface = scannedCommunicationInterface;
            this.communicationInterfaceConfiguration = communicationInterfaceConfiguration ?? throw new ArgumentNullException(nameof(communicationInterfaceConfiguration));
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));

            Title = AppResource.ConnectionWizard_ProcessorPage_SelectProcessor_title;
            NewProcessorsCardTitle = AppResource.ConnectionWizard_ProcessorPage_NewProcessorsFound_txt;
            KnownProcessorsCardTitle = AppResource.ConnectionWizard_ProcessorPage_ProcessorPaired_txt;

            // Next needs a selection. The SelectedProcessor setter raises ChangeCanExecute so the
            // button follows it.
            NextCommand = new Command(async () => await OnNextAsync(), () => commandsCanExecute && SelectedProcessor != null);
            CancelCommand = new Command(async () => await OnCancelAsync(), () => commandsCanExecute);
            // Clearing isLoaded is what makes LoadAsync sort again instead of returning at once.
            TryAgainCommand = new Command(async () => { isLoaded = false; await LoadAsync(); }, () => commandsCanExecute);
            // Tapping is not gated by commandsCanExecute, so a processor can be picked while other
            // commands are disabled.
            TappedCommand = new Command<SelectableMedicalDevice>(processor => SelectedProcessor = processor);
            SendManagingRequestCommand = new Command<SelectableMedicalDevice>(async processor => await OnSendManagingRequestAsync(processor), _ => commandsCanExecute);
        }

        public ObservableCollection<SelectableMedicalDevice> UnknownProcessors { get; } = new ObservableCollection<SelectableMedicalDevice>();
        public ObservableCollection<SelectableMedicalDevice> KnownProcessors { get; } = new ObservableCollection<SelectableMedicalDevice>();
        public ObservableCollection<ScanningTroubleshootMessage> SystemTroubleshootMessages { get; } = new ObservableCollection<ScanningTroubleshootMessage>();

        public string NewProcessorsCardTitle { get; }
        public string KnownProcessorsCardTitle { get; }

        public ICommand NextCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand TryAgainCommand { get; }
        public ICommand TappedCommand { get; }
        public ICommand SendManagingRequestCommand { get; }

        public bool AreThereUnknownProcessors
        {
            get => areThereUnknownProcessors;
            set => SetObservableProperty(ref areThereUnknownProcessors, value);
        }

        public bool AreThereKnownProcessors
        {
            get => areThereKnownProcessors;
            set => SetObservableProperty(ref areThereKnownProcessors, value);
        }

        public bool IsSystemTroubleshootVisible
        {
            get => isSystemTroubleshootVisible;
            set => SetObservableProperty(ref isSystemTroubleshootVisible, value);
        }

        /// <summary>
        /// Single selection: the previous processor is cleared; null is ignored.
        /// </summary>
        public SelectableMedicalDevice SelectedProcessor
        {
            get => selectedProcessor;
            set
            {
                if (value == null)
                    return;
                // Only the previous processor is cleared. Setting the same processor again keeps
                // it selected.
                if (selectedProcessor != null && selectedProcessor != value)
                    selectedProcessor.IsSelected = false;
                SetObservableProperty(ref selectedProcessor, value);
                selectedProcessor.IsSelected = true;
                CurrentSerial = value.Processor.SerialNumber;
                ((Command)NextCommand).ChangeCanExecute();
            }
        }

        public string CurrentSerial { get; private set; }

        public void SelectRadioButton(string serial, string euid) => SelectBySerial(serial, euid);

        public void SelectDropdownButton(string serial, string euid) => SelectBySerial(serial, euid);

        public void MarkAsConfirmed(string serial, string euid)
        {
            SelectBySerial(serial, euid);
            // Moves on only when a processor is selected and the commands are enabled.
            if (NextCommand.CanExecute(null))
                NextCommand.Execute(null);
        }

        private void SelectBySerial(string serial, string euid)
        {
            // A serial number together with an euid picks the exact processor, and an empty euid
            // matches by serial number only. If no processor has that euid, the first one with the
            // serial number is used. If nothing matches, null is assigned, which the setter
            // ignores, so the previous selection stays.
            SelectedProcessor = UnknownProcessors.FirstOrDefault(p => p.Processor.SerialNumber == serial
                && (string.IsNullOrEmpty(euid) || (p.Processor as ScannedMedicalDevice)?.ProcessorId == euid))
                ?? UnknownProcessors.FirstOrDefault(p => p.Processor.SerialNumber == serial);
        }

        /// <summary>
        /// Sorts the scan result once; coming back from the owners page keeps the lists as the
        /// owners step left them. Try again sorts anew.
        /// </summary>
        public override async Task LoadAsync(object parameter = null)
        {
            // isLoaded is set only after a successful sort, so an empty scan, a missing connection
            // or a server error is tried again on the next load.
            if (isLoaded)
                return;

            IsBusy = true;
            ChangeCommandsCanExecute(false);
            UnknownProcessors.Clear();
            KnownProcessors.Clear();
            SystemTroubleshootMessages.Clear();
            // The field is cleared directly because the setter ignores null.
            selectedProcessor = null;

            // Processors that were not read successfully are neither listed nor counted.
            var processors = scannedMedicalDevices.Where(d => d.Type == MedicalDeviceType.Processor && d.ReadSuccessfully).ToList();
            if (!processors.Any())
            {
                ShowTroubleshootMessage(AppResource.General_NoProcessorFound_error, AppResource.ConnectionWizard_ScanningPage_NoPairedProcessorFound_error);
            }
            else if (!Settings.IsDemoMode && !await RestService.Instance.IsConnected())
            {
                ShowTroubleshootMessage(AppResource.General_NoInternet_error, AppResource.General_ConnectInternet_error);
            }
            else
            {
                try
                {
                    foreach (var processor in processors)
                    {
                        var selectable = new SelectableMedicalDevice(processor, processor.AudioLinkId);
                        // Owners are looked up one at a time. A single failure empties both lists,
                        // so no partial result is shown.
                        var owner = await FindOwnerAsync(processor);
                        if (owner == null)
                        {
                            UnknownProcessors.Add(selectable);
                        }
                        else
                        {
                            selectable.Owner = owner;
                            KnownProcessors.Add(selectable);
                        }
                    }
                    IsSystemTroubleshootVisible = false;
                    isLoaded = true;
                }
                catch (Exception)
                {
                    UnknownProcessors.Clear();
                    KnownProcessors.Clear();
                    ShowTroubleshootMessage(AppResource.General_Error_error, AppResource.General_RequestToServerFailed_error);
                }
            }

            AreThereUnknownProcessors = UnknownProcessors.Any();
            AreThereKnownProcessors = KnownProcessors.Any();
            // The first new processor is selected automatically, so Next is enabled right away.
            if (UnknownProcessors.Any())
                SelectedProcessor = UnknownProcessors[0];

            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }

        /// <summary>
        /// The owner the backend holds for the processor, or null when it holds none. In demo mode
        /// the processor is looked up among the devices of the main user and the managed users.
        /// </summary>
        private async Task<FinetunerUser> FindOwnerAsync(MedicalDevice processor)
        {
            if (Settings.IsDemoMode)
            {
                // In demo mode a device matches only when both its serial number and its processor
                // type are equal.
                return new[] { MainUser }.Concat(MainUser.ManagedUsers ?? Enumerable.Empty<FinetunerUser>())
                    .FirstOrDefault(user => user.MedicalDevices?.Any(device => device.SerialNumber == processor.SerialNumber && device.ProcessorType == processor.ProcessorType) == true);
            }

            try
            {
                var response = await RestService.Instance.GetUserForMedicalDevice(processor, processor.ProcessorPatientId,
                    processor.ProcessorImplantSerialNumber, processor.ProcessorImplantType);
                // A reply without an owner means the processor is new.
                return response?.Owner == null ? null : new FinetunerUser(response.Owner);
            }
            catch (HttpResponseException e) when (e.StatusCode == HttpStatusCode.NotFound)
            {
                // Only 404 means no owner. Other HTTP errors reach LoadAsync, which shows the
                // server error.
                return null;
            }
        }

        private void ShowTroubleshootMessage(string title, string description)
        {
            SystemTroubleshootMessages.Add(new ScanningTroubleshootMessage { MessageTitle = title, MessageDescription = description });
            IsSystemTroubleshootVisible = true;
        }

        /// <summary>
        /// The chosen processor goes to the owners page together with the AudioLink it was found
        /// through, if that was read.
        /// </summary>
        private async Task OnNextAsync()
        {
            ChangeCommandsCanExecute(false);
            // Without an AudioLinkId on the chosen processor, or without a successfully read
            // AudioLink with that id, null is passed.
            MedicalDevice audioLink = scannedMedicalDevices.FirstOrDefault(d => d.Type == MedicalDeviceType.AudioLink && d.ReadSuccessfully
                && !string.IsNullOrEmpty(SelectedProcessor.AudioLinkId) && d.ProcessorId == SelectedProcessor.AudioLinkId);

            await PushView(new OwnersPage(Tuple.Create(SelectedProcessor, audioLink), scannedCommunicationInterface), new ViewTransitionArgs(false, true));
            // The commands stay disabled until the push finishes, which blocks a second Next
            // during navigation.
            ChangeCommandsCanExecute(true);
        }

        private async Task OnCancelAsync()
        {
            ChangeCommandsCanExecute(false);
            bool response = await DisplayDialog("", AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog,
                AppResource.General_No_btn, AppResource.General_Yes_txt);
            if (response)
            {
                analyticsService.TrackEvent(AnalyticsConstants.ConnectionWizard.PairingCancelledOnProcessorsPage);
                InitializeDetailPage();
                await PopToRoot();
            }
            ChangeCommandsCanExecute(true);
        }

        /// <summary>
        /// A processor of the main user or of a user already managed only gets a notice; for any
        /// other owner, a request to manage that owner goes to the owner's guardians once confirmed.
        /// </summary>
        private async Task OnSendManagingRequestAsync(SelectableMedicalDevice processor)
        {
            if (processor?.Owner == null)
                return;

            ChangeCommandsCanExecute(false);
            var owner = processor.Owner;
            // Ids are compared, so a different instance of the same user still counts as managed.
            bool isAlreadyManaged = owner.Id == MainUser.Id || MainUser.ManagedUsers?.Any(user => user.Id == owner.Id) == true;
            if (Settings.IsDemoMode || isAlreadyManaged)
            {
                await DisplayDialog("", AppResource.ConnectionWizard_ProcessorPage_ProcessorPaired_error, AppResource.Guardian_AlreadyManager_txt, AppResource.General_OK_btn);
            }
            else if (await DisplayDialog("", AppResource.ConnectionWizard_ProcessorPage_ProcessorPaired_error, AppResource.Guardian_ManagingRequest_txt,
                         AppResource.General_No_btn, AppResource.General_Yes_txt))
            {
                IsBusy = true;
                var result = await RestService.Instance.TryAndHandleRemoteRequest(async () =>
                    await RestService.Instance.SendRequestToManageToAllGuardians(MainUser, owner) ? (object)true : null);
                IsBusy = false;

                // Item1 is non-null only on success. On failure, missing texts in Item2 fall back
                // to the generic error.
                if (result.Item1 != null)
                    await DisplayDialog("success.png", AppResource.General_Success_dialog, AppResource.Guardian_ManagingRequestAnswer_txt, AppResource.General_OK_btn);
                else
                    await DisplayDialog("error.png", result.Item2.Title ?? AppResource.General_Error_error,
                        result.Item2.Description ?? AppResource.General_RequestToServerFailed_error, AppResource.General_OK_btn);
            }
            // The commands are re-enabled after each of the three branches.
            ChangeCommandsCanExecute(true);
        }

        public override void RestoreCommands()
        {
            ChangeCommandsCanExecute(true);
        }

        public override void DisableCommands()
        {
            ChangeCommandsCanExecute(false);
        }

        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)NextCommand).ChangeCanExecute();
            ((Command)CancelCommand).ChangeCanExecute();
            ((Command)TryAgainCommand).ChangeCanExecute();
            ((Command)SendManagingRequestCommand).ChangeCanExecute();
        }
    }
}
