/*
 * Lets the user choose which account will own a scanned processor during the connection wizard,
 * then records that link on the backend and in the local user objects. The constructor builds the
 * owner list from administrator permissions, adds a separate "create user" card and preselects an
 * entry. Next either opens the new-user page, when the create card is selected, or runs
 * LinkProcessorToUserAsync. That method checks permissions, rebuilds programs and inputs, stores
 * the processor and optional accessory, updates the main user and then moves the processor between
 * the parent ProcessorsViewModel lists. Both commands share the commandsCanExecute gate, which is
 * switched off during each asynchronous action and back on afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Navigation;
using Finetuner.Services.UserService;
using Finetuner.Views;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Wizard
{
    public class OwnersViewModel : BaseViewModel
    {
        /// <summary>
        /// Item1 of the constructor tuple; its Processor is the device that gets linked and that
        /// ProcessorInfo describes.
        /// </summary>
        private readonly SelectableMedicalDevice processorSelected;
        /// <summary>
        /// Item2 of the constructor tuple; may be null, in which case only the processor is stored.
        /// </summary>
        private readonly MedicalDevice audioLink;
        private readonly ICommunicationInterfaceConfiguration communicationInterfaceConfiguration;

        private readonly IUserManagementService userManagementService;
        private readonly CommunicationInterface scannedCommunicationInterface;

        private readonly IAnalyticsService analyticsService;

        private bool isNewUserCardVisible;
        private OwnerToLink selectedOwner;

        /// <summary>
        /// Shared gate for both commands, combined with canCancel and canNext in their CanExecute
        /// delegates.
        /// </summary>
        private bool commandsCanExecute = true;

        private bool canCancel = true;
        private bool canNext = true;
        /// <summary>
        /// Set to true before the backend calls. StoreMedicalDeviceToBackend and RestoreCommands
        /// set it back to false.
        /// </summary>
        public bool IsProcessorLinked = false;
        private bool isOwnersListVisible = true;


        public OwnersViewModel(Tuple<SelectableMedicalDevice, MedicalDevice> processor, CommunicationInterface scannedCommunicationInterface, ICommunicationInterfaceConfiguration communicationInterfaceConfiguration, IUserManagementService userManagementService, IAnalyticsService analyticsService) : base()
        {
            this.communicationInterfaceConfiguration = (communicationInterfaceConfiguration ?? throw new ArgumentNullException(nameof(communicationInterfaceConfiguration)));
            this.scannedCommunicationInterface = scannedCommunicationInterface;
            this.userManagementService = (userManagementService ?? throw new ArgumentNullException(nameof(userManagementService)));
            this.analyticsService = (analyticsService ?? throw new ArgumentNullException(nameof(analyticsService)));
            processorSelected = processor.Item1;
            audioLink = processor.Item2;
            // The CanExecute delegates are only re-evaluated when ChangeCanExecute is called,
            // which happens in ChangeCommandsCanExecute and CanInitiateNext.
            CancelCommand = new Command(async () => await OnCancel(), () => canCancel && commandsCanExecute);
            NextCommand = new Command(async () => await OnNextAsync(), () => canNext && commandsCanExecute);
            TappedCommand = new Command<OwnerToLink>(OnOwnerTapped);
            OwnersToLink = new ObservableCollection<OwnerToLink>();
            // OwnersToLink must exist before it is filled, and SelectedOwner is assigned last so
            // its setter can mark the chosen entry. If the list is empty and the main user is not
            // an administrator, CreateOwner is null and the setter ignores it, leaving nothing
            // selected.
            PopulateOwners();
            AddCreateOwner();
            Title = AppResource.ConnectionWizard_OwnersPage_AssignUser_txt;
            SelectedOwner = OwnersToLink.Any() ? OwnersToLink[0] : CreateOwner;
        }

        public ICommand CancelCommand { get; }
        public async Task OnCancel()
        {
            // Disabled while the confirmation dialog is open so a second tap cannot start another
            // action. The commands are re-enabled whichever answer is given.
            ChangeCommandsCanExecute(false);
            bool response = await DisplayDialog("", AppResource.General_Cancel_title,
                AppResource.General_CancelLooseChanges_dialog, AppResource.General_No_btn,
                AppResource.General_Yes_txt);
            if (response)
            {
                analyticsService.TrackEvent("ConnectionWizardPairingCancelledOnOwnersPage");
                OwnersToLink.Clear();
                InitializeDetailPage();
                await PopToRoot();
            }
            ChangeCommandsCanExecute(true);
        }

        public ICommand NextCommand { get; }

        private async Task OnNextAsync()
        {
            if (selectedOwner == null) return;
            ChangeCommandsCanExecute(false);
            IsBusy = true;
            // The create card is recognised by its display text compared case-insensitively with
            // the resource string, not by reference, because CreateOwner wraps the main user and
            // only its name and picture differ.
            if (string.Compare(selectedOwner.NameAndSurname, AppResource.ConnectionWizard_OwnersPage_CreateUser_txt,
                    StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                if (!Settings.IsDemoMode)
                {
                    await PushView(new NewUserPage(AppResource.ConnectionWizard_OwnersPage_CreateUser_txt),
                        new ViewTransitionArgs(false, true));
                }
                else
                {
                    await DisplayDialog("error.png", AppResource.DemoMode_Demo_txt,
                        AppResource.DemoMode_FeatureNotAvailable_error, AppResource.General_Continue_btn);
                }

                IsBusy = false;
                ChangeCommandsCanExecute(true);
                return;
            }

            // On success or failure LinkProcessorToUserAsync leaves IsBusy false, and the commands
            // are re-enabled here either way.
            await LinkProcessorToUserAsync();
            ChangeCommandsCanExecute(true);
        }

        private void CanInitiateNext(bool value)
        {
            canNext = value;
            ((Command) NextCommand).ChangeCanExecute();
        }


        /// <summary>
        /// Steps run in order: permission check, rebuild programs and inputs, store the processor,
        /// save the communication interface under the owner's id, store the accessory, update the
        /// local user objects, then update the parent list and navigate. Each failure path returns
        /// early after a dialog.
        /// </summary>
        public async Task LinkProcessorToUserAsync()
        {
            IsBusy = true;
            if (!CheckPermissions())
            {
                await DisplayDialog("error.png", AppResource.General_Error_error,
                    AppResource.ConnectionWizard_NoPermissiontoAddDevice_txt,
                    AppResource.General_Continue_btn);
                RestoreCommands();
                IsBusy = false;
                return;
            }

            MedicalDevice processorToLink = processorSelected.Processor;

            // Rebuilt before storing so the backend and the local objects receive programs and
            // inputs that match the device's enabled settings.
            SetupPrograms(processorToLink);
            SetupInputs(processorToLink);
            IsProcessorLinked = true;
            MedicalDevice storedAudioLink = audioLink;
            if (!Settings.IsDemoMode)
            {
                    // StoreMedicalDeviceToBackend has already shown the error, restored the
                    // commands and cleared IsBusy.
                    if (!await StoreMedicalDeviceToBackend(SelectedOwner.User, processorToLink)) return;

                    await communicationInterfaceConfiguration.SaveAsync(SelectedOwner.User.Id,
                        scannedCommunicationInterface);
                    

                    if (audioLink != null)
                    {
                    // If the accessory fails after the processor succeeded, the processor is still
                    // added to the local user objects below, without the accessory.
                    if (!await StoreMedicalDeviceToBackend(SelectedOwner.User, audioLink))
                    {
                        // The failed store reset IsProcessorLinked, IsBusy and the commands. These
                        // lines put them back so the flow continues with the processor alone.
                        storedAudioLink = null;
                        IsProcessorLinked = true;
                        IsBusy = true;
                        ChangeCommandsCanExecute(false);
                    }

                    }
            }
            else
            {
                // In demo mode nothing is sent; the current tick count gives the device a local
                // id.
                processorToLink.Id = DateTime.Now.Ticks;
            }

            FinetunerUser mainUser = Settings.MainUser;
            // The owner counts as the main user only if both email and id match; otherwise it is
            // treated as a managed user.
            if (mainUser.Email != SelectedOwner.User.Email || mainUser.Id != SelectedOwner.User.Id)
            {
                //the new user is a managed user find the corresponding user in the Mainuser object
                FinetunerUser newlyAddedUser =
                    mainUser.ManagedUsers.FirstOrDefault(usr => usr.Id == SelectedOwner.User.Id);
                // A managed user not yet in ManagedUsers gets the device on its own object, and
                // that object is then added to the main user.
                if (newlyAddedUser == null)
                {
                    SelectedOwner.User.MedicalDevices.Add(processorToLink);
                    if (storedAudioLink != null) SelectedOwner.User.AudioLink = storedAudioLink;
                    mainUser.ManagedUsers.Add(SelectedOwner.User);
                }
                else
                {
                    newlyAddedUser.MedicalDevices.Add(processorToLink);
                    if (storedAudioLink != null) newlyAddedUser.AudioLink = storedAudioLink;
                }
            }
            else
            {
                mainUser.MedicalDevices.Add(processorToLink);
                if (storedAudioLink != null) mainUser.AudioLink = storedAudioLink;
            }

            MainUserUpdate(mainUser);
            analyticsService.TrackEvent("AudioProcessorSuccessfullyLinked");

            BaseViewModel parent = Parent;
            // Without a ProcessorsViewModel parent there is no list update and no navigation; only
            // IsBusy is cleared.
            if (parent is ProcessorsViewModel parentViewModel)
            {
                bool goBackToProcessors = false;
                parentViewModel.UnknownProcessors.Remove(processorSelected);
                processorSelected.Owner = SelectedOwner.User;
                parentViewModel.KnownProcessors.Add(processorSelected);
                parentViewModel.AreThereKnownProcessors = true;
                // When other processors are still unpaired, the user is asked whether to pair
                // another, and the first remaining one is preselected whatever the answer.
                if (parentViewModel.UnknownProcessors.Any())
                {
                    goBackToProcessors = await DisplayDialog("success.png", AppResource.General_Success_dialog,
                        AppResource.General_ProcessorPairedPairAnother_dialog, AppResource.General_No_btn,
                        AppResource.General_Yes_txt);
                    parentViewModel.SelectedProcessor = parentViewModel.UnknownProcessors[0];
                }
                else
                    await DisplayDialog("success.png", AppResource.General_Success_dialog,
                        AppResource.General_ProcessorPaired_dialog, AppResource.General_Continue_btn);

                // A true answer returns to the processor list. Otherwise the owner becomes the
                // current user, the remote control page is opened as the detail page and the stack
                // pops to root.
                if (goBackToProcessors)
                {
                    await PopView(new ViewTransitionArgs(false, true));
                }
                else
                {
                    userManagementService.SetCurrentlySelectedUser(SelectedOwner.User.Id);
                    OpenDetailPage(typeof(RemoteControlPage));
                    await PopToRoot();
                }
            }

            IsBusy = false;
        }

        /// <summary>
        /// Returns true only when Settings.MainUser holds an Administrator permission for the
        /// selected owner's id. No matching entry returns false.
        /// </summary>
        private bool CheckPermissions()
        {
            Permission permission = Settings.MainUser.Permissions.FirstOrDefault(perm => perm.UserId == SelectedOwner.User.Id);
            if (permission != null)
            {
                return permission.Role == Role.Administrator;
            }
            return false;

        }

        private async Task<bool> StoreMedicalDeviceToBackend(FinetunerUser user, MedicalDevice device)
        {
                // A non-null Item1 means the device was stored. On failure Item2 supplies the
                // title and description for the error dialog.
                var medicalDevicesStoredResult = await RestService.Instance.TryAndHandleRemoteRequest(
                    async () => await RestService.Instance.StoreMedicalDevice(user, device)
                );

                if (medicalDevicesStoredResult.Item1 != null) return true;
                await DisplayDialog("error.png", medicalDevicesStoredResult.Item2.Title, medicalDevicesStoredResult.Item2.Description,
                    AppResource.General_OK_btn);
                // Resets the linking state so the page can be used again after the error.
                IsProcessorLinked = false;
                RestoreCommands();
                IsBusy = false;
                return false;
        }


        public ICommand TappedCommand { get; }

        /// <summary>
        /// Tapping the owner who is already selected toggles IsSelected to false, but the setter
        /// then sets it back to true, so that owner stays selected. Tapping another owner clears
        /// the previous one.
        /// </summary>
        private void OnOwnerTapped(OwnerToLink selectedOwr)
        {
            selectedOwr.IsSelected = !selectedOwr.IsSelected;
            SelectedOwner = selectedOwr;
        }

        /// <summary>
        /// Turns both command gates back on and clears IsProcessorLinked.
        /// </summary>
        public override void RestoreCommands()
        {
            ChangeCommandsCanExecute(true);
            CanInitiateNext(true);
            if (SelectedOwner != null) CanInitiateNext(true);
            IsProcessorLinked = false;
        }

        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command) NextCommand).ChangeCanExecute();
            ((Command) CancelCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Each enabled flag adds one program whose number and label are that slot's digit; the
        /// numbers are not compacted. Example: with only programs 1 and 3 enabled the list holds
        /// two entries, 1/"1" and 3/"3". With none enabled it stays empty.
        /// </summary>
        private void SetupPrograms(MedicalDevice processor)
        {
            processor.Programs.Clear();

            if (processor.MedicalDeviceSettings.IsProgram1Enabled)
            {
                processor.Programs.Add(
                    new Program
                    {
                        Number = 1,
                        Label = "1"
                    }
                );
            }

            if (processor.MedicalDeviceSettings.IsProgram2Enabled)
            {
                processor.Programs.Add(
                    new Program
                    {
                        Number = 2,
                        Label = "2"
                    }
                );
            }

            if (processor.MedicalDeviceSettings.IsProgram3Enabled)
            {
                processor.Programs.Add(
                    new Program
                    {
                        Number = 3,
                        Label = "3"
                    }
                );
            }

            if (processor.MedicalDeviceSettings.IsProgram4Enabled)
            {
                processor.Programs.Add(
                    new Program
                    {
                        Number = 4,
                        Label = "4"
                    }
                );
            }
        }

        /// <summary>
        /// Inputs are rebuilt the same way.
        /// </summary>
        public void SetupInputs(MedicalDevice processor)
        {
            processor.Inputs.Clear();

            // Inputs are added in the order Microphone, Telecoil, MT mix, one for each enabled
            // flag.
            if (processor.MedicalDeviceSettings.IsActivatedMicrophoneEnabled)
            {
                processor.Inputs.Add(new Input
                {
                    Type = ProcessorInputSelection.Microphone
                });
            }

            if (processor.MedicalDeviceSettings.IsActivatedTelecoilEnabled)
            {
                processor.Inputs.Add(new Input
                {
                    Type = ProcessorInputSelection.Telecoil
                });
            }

            if (processor.MedicalDeviceSettings.IsActivatedMTMixedEnabled)
            {
                processor.Inputs.Add(new Input
                {
                    Type = ProcessorInputSelection.Mtmix
                });
            }
        }

        /// <summary>
        /// The main user comes first, but only with an Administrator permission on its own id.
        /// After that, each managed user is added in ManagedUsers order only if the main user's
        /// permissions give an Administrator role for that user's id. Other users are left out.
        /// </summary>
        private void PopulateOwners()
        {
            OwnersToLink.Clear();
            if (MainUser.Permissions.Any(permission =>
                permission.UserId == MainUser.Id && permission.Role == Role.Administrator))
            {
                OwnerToLink owner = new OwnerToLink(MainUser)
                {
                    IsMe = true
                };
                OwnersToLink.Add(owner);
            }

            if (MainUser.ManagedUsers.Any())
            {
                foreach (FinetunerUser managedUser in MainUser.ManagedUsers)
                    if (MainUser.Permissions.Any(permission =>
                        permission.UserId == managedUser.Id && permission.Role == Role.Administrator))
                        OwnersToLink.Add(new OwnerToLink(managedUser));
            }
        }

        /// <summary>
        /// The card is offered only when the main user administers itself; otherwise CreateOwner
        /// stays unset and the card is hidden.
        /// </summary>
        private void AddCreateOwner()
        {
            IsNewUserCardVisible = false;
            if (MainUser.Permissions.Any(permission =>
                    permission.UserId == MainUser.Id && permission.Role == Role.Administrator))
            {
                // Wraps MainUser but replaces its name and picture. OnNextAsync relies on that
                // name to detect this card.
                CreateOwner = new OwnerToLink(MainUser)
                {
                    NameAndSurname = AppResource.ConnectionWizard_OwnersPage_CreateUser_txt, Picture = "iconUser.png",
                    IsSelected = false
                };
                IsNewUserCardVisible = true;
            }
        }

        public ObservableCollection<OwnerToLink> OwnersToLink { get; }

        public bool IsOwnersListVisible
        {
            get => isOwnersListVisible;
            set => SetObservableProperty(ref isOwnersListVisible, value);
        }

        public OwnerToLink CreateOwner { get; set; }

        public bool IsNewUserCardVisible
        {
            get => isNewUserCardVisible;
            set => SetObservableProperty(ref isNewUserCardVisible, value);
        }

        /// <summary>
        /// Null assignments are ignored, so an existing selection is never cleared through this
        /// setter. The previous owner is deselected before the new one is stored and marked
        /// selected.
        /// </summary>
        internal OwnerToLink SelectedOwner
        {
            get => selectedOwner;
            set
            {
                if (value != null)
                {
                   if(selectedOwner!=null && selectedOwner!=value) selectedOwner.IsSelected = false;
                   SetObservableProperty(ref selectedOwner, value);
                    selectedOwner.IsSelected = true;
                    OnPropertyChanged("IsSelected");
                }
            }

        }

        /// <summary>
        /// Any side other than Left is shown with the Right text. In demo mode the demo user name
        /// replaces the processor's owner.
        /// </summary>
        public string ProcessorInfo => string.Format(AppResource.General_ProcessorInfo_txt,
            processorSelected.Processor.CommercialName,
            processorSelected.Processor.Side == Side.Left ? AppResource.General_Side_Left_txt : AppResource.General_Side_Right_txt,
            Settings.IsDemoMode ? AppResource.General_DemoUserName_txt : processorSelected.Processor.Owner);
       
        /// <summary>
        /// Inherits FinetunerUser and also keeps the wrapped user in User. The linking code stores
        /// devices on User, not on the wrapper.
        /// </summary>
        public class OwnerToLink : FinetunerUser
        {
            private bool isSelected;

            public OwnerToLink(FinetunerUser user)
            {
                User = user;
                // Trimmed so a missing part leaves no stray space; for example a first name with
                // an empty last name gives just the first name.
                NameAndSurname = (user.FirstName + " " + user.LastName).Trim();
                Picture = user.Picture;
                IsSelected = false;
            }


            public string NameAndSurname { get; set; }

            public FinetunerUser User { get; set; }

            public bool IsMe { get; set; }

            /// <summary>
            /// Raises change notifications so the bound card can show its selected state.
            /// </summary>
            public bool IsSelected
            {
                get => isSelected;
                set => SetObservableProperty(ref isSelected, value);
            }
        }
    }
}
