/*
 * Runs the welcome screen's two entry paths, sign-in and demo mode. Start checks connectivity and
 * shows the login UI. Given an access token, it logs in, fetches the user manual and the
 * remote-control widget order, then moves on according to user status. Open Demo asks for
 * confirmation, switches to demo mode with a built-in administrator user and opens the scanning
 * wizard modally. Both commands share one can-execute flag that each handler clears on entry, so
 * neither can start while the other runs. A helper builds a demo processor record with four
 * programs and adds it to a user.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Abstractions;
using Finetuner.Configuration.RemoteControlWidgetOrdering;
using Finetuner.Exceptions;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.Authentication;
using Finetuner.Services.DataStorage.RestService;
using Finetuner.Services.Hardware.Demo;
using Finetuner.Services.Navigation;
using Finetuner.Services.UserManual;
using Finetuner.Views.Base;
using Finetuner.Views.Wizard;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using MedicalDeviceType = Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType;
using Xamarin.Forms;
using ProcessorType = Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType;
using ImplantType = Finetuner.Models.ImplantType;

namespace Finetuner.ViewModels
{
    public class WelcomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Used to check whether the manual for the current language exists and to download it if
        /// not.
        /// </summary>
        private readonly IUserManualManagementService userManualManagementService;
        private readonly ILoginService loginService;
        /// <summary>
        /// Local store that receives the widget order fetched from the backend during login.
        /// </summary>
        private readonly IRemoteControlWidgetOrderConfiguration remoteControlWidgetOrderConfiguration;
        private readonly IRemoteControlWidgetOrderBackendConfiguration remoteControlWidgetOrderBackendConfiguration;

        public ICommand StartCommand { get; }
        public ICommand OpenDemoModeCommand { get; }
        /// <summary>
        /// Shared by both commands; change it through CommandsCanExecuteChange so bound buttons
        /// refresh.
        /// </summary>
        private bool commandsCanExecute = true;

        public string WelcomeText { get; } = string.Format(AppResource.WelcomePage_Welcome_txt, 2);

        public WelcomeViewModel(IUserManualManagementService userManualManagementService, ILoginService loginService,
            IRemoteControlWidgetOrderConfiguration remoteControlWidgetOrderConfiguration, IRemoteControlWidgetOrderBackendConfiguration remoteControlWidgetOrderBackendConfiguration)
        {
            this.userManualManagementService = userManualManagementService;
            this.loginService = loginService;
            this.remoteControlWidgetOrderConfiguration = remoteControlWidgetOrderConfiguration;
            this.remoteControlWidgetOrderBackendConfiguration = remoteControlWidgetOrderBackendConfiguration;

            StartCommand = new Command(async () => await OnStartCommand(), () => commandsCanExecute);
            OpenDemoModeCommand =
                new Command(async () => await OnOpenDemoModeCommand(), () => commandsCanExecute);
        }

        /// <summary>
        /// Disables both commands and resets MainUser before anything else. Without internet, only
        /// a dialog is shown. A null AccessToken from the login UI ends the attempt without a
        /// message. A GeneralException shows its title and message, and any other exception inside
        /// the try is ignored. In these cases busy is cleared and the commands are enabled again at
        /// the end.
        /// </summary>
        private async Task OnStartCommand()
        {
            CommandsCanExecuteChange(false);

            MainUser = new FinetunerUser();
            IsBusy = true;

            if (await RestService.Instance.IsConnected())
            {
                try
                {
                    var auth0Result =
                        await DependencyService.Get<ILoginUiPresenter>().PresentLoginUiAsync();
                    // Stored even when no access token was returned.
                    Settings.Email = auth0Result.Email;

                    if (auth0Result.AccessToken != null)
                    {
                        // Demo mode is cleared before login and stays cleared if a later step
                        // throws.
                        Settings.IsDemoMode = false;
                        await loginService.LoginAndStoreResources(auth0Result.AccessToken);
                        // Manual errors are swallowed inside the helper, so they never stop the
                        // login flow.
                        await DownloadAndUnzipUserManual();
                        try
                        {
                            // The backend widget order is copied into local configuration; any
                            // failure here is ignored and login continues.
                            var remoteControlWidgetOrder = await remoteControlWidgetOrderBackendConfiguration.GetAsync();
                            await remoteControlWidgetOrderConfiguration.SaveAsync(remoteControlWidgetOrder);
                        }
                        catch (Exception)
                        {
                            // ignored
                        }
                        
                        // Runs only after the login, manual and widget-order steps have finished.
                        await TransitionToPageDependingOfUserStatus();
                    }
                }
                catch (GeneralException e)
                {
                    await DisplayDialog(
                        "error.png",
                        e.ErrorTitle,
                        e.Message,
                        AppResource.General_OK_btn,
                        null);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
            else
            {
                await DisplayDialog(
                    "error.png",
                    AppResource.General_NoInternet_error,
                    AppResource.General_ConnectInternet_error,
                    AppResource.General_OK_btn,
                    null);
            }

            IsBusy = false;
            CommandsCanExecuteChange(true);
        }

        /// <summary>
        /// Downloads only when the manual for the current language is missing; any exception from
        /// the check or the download is ignored.
        /// </summary>
        private async Task DownloadAndUnzipUserManual()
        {
            try
            {
                if (!userManualManagementService.IsUserManualForLanguagePresent())
                {
                    await userManualManagementService.DownloadAndSetupTheUserManual();

                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Shows a confirmation dialog first; a false response enables the commands again and
        /// leaves demo mode unchanged. On confirmation, demo mode is switched on, a demo user
        /// replaces MainUser, the welcome view is popped and the scanning wizard is pushed modally,
        /// and then the detail page is initialized.
        /// </summary>
        private async Task OnOpenDemoModeCommand()
        {
            CommandsCanExecuteChange(false);

            // Clears the user before the dialog, so a cancelled dialog still leaves MainUser
            // empty.
            MainUser = new FinetunerUser();

            bool dialogResponse =
                await DisplayDialog(
                    "",
                    AppResource.DemoMode_Demo_title,
                    string.Format(AppResource.DemoMode_Demo_Instruction_txt, 2) + Environment.NewLine + Environment.NewLine + 
                    string.Format(AppResource.DemoMode_Login_Instruction_dialog, 2),
                    AppResource.General_OK_btn,
                    null);
            
            // Return if Cancel is clicked
            if (!dialogResponse)
            {
                CommandsCanExecuteChange(true);
                return;
            }

            // Set before the wizard opens, because ScanningViewModel reads Settings.IsDemoMode in
            // its constructor to pick the demo scanner.
            Settings.IsDemoMode = true;

            // Create Demo User
            var demoUser = new FinetunerUser
            {
                FirstName = AppResource.General_DemoUserName_txt,
                LastName = "",
                Email = "demouser@demo.example",
                Street = "Samplestreet 1",
                PostalCode = "1010",
                City = "Sampletown",
                Country = "at",
                Picture = "iconUser.png",
                DateOfBirth = new DateTime(2000, 1, 1),
                Permissions = new HashSet<Permission>
                {
                    new Permission
                    {
                        // A single Administrator permission granting the listed medical-device
                        // slot codes.
                        UserId = 0,
                        Role = Models.Role.Administrator,
                        PermissionCodes = new List<PermissionCode>
                        {
                            PermissionCode.ManageMedicalDeviceSlot1,
                            PermissionCode.ManageMedicalDeviceSlot2,
                            PermissionCode.ManageMedicalDeviceSlot3,
                            PermissionCode.ManageMedicalDeviceSlot4,
                            PermissionCode.ManageMedicalDeviceSlot4,
                            PermissionCode.ManageMedicalDeviceSlot5,
                            PermissionCode.ManageMedicalDeviceSlot6
                        }
                    }
                }
            };

            // Marks the demo user as confirmed without any backend call.
            Settings.UserStatus = UserState.Confirmed;
            MainUser = demoUser;
            
            // Goto Wizard-Pages
            await PopView(new ViewTransitionArgs(true, true));
            // Pushed as a modal over whatever MainPage is after the pop.
            await Application.Current.MainPage.Navigation.PushModalAsync(new BaseNavigationPage(new ScanningPage()));

            // Called only after the modal push has completed.
            InitializeDetailPage();
            CommandsCanExecuteChange(true);
        }

        /// <summary>
        /// Updates the flag, then raises CanExecuteChanged on both commands so buttons bound to
        /// either one query it again.
        /// </summary>
        private void CommandsCanExecuteChange(bool value)
        {
            commandsCanExecute = value;
            // ReSharper disable once PossibleInvalidCastException
            ((Command)StartCommand).ChangeCanExecute();
            ((Command)OpenDemoModeCommand).ChangeCanExecute();
        }

        /// <summary>
        /// Creates a demo processor of type Opus4Variant0 with the given id, serial number and
        /// side, and reads its device information. It then appends a MedicalDevice built from that
        /// to user.MedicalDevices, with programs 1 to 4 carrying matching labels and every control
        /// setting enabled.
        /// </summary>
        private async Task CreateMedicalDeviceAndAddToUser(FinetunerUser user, int processorId,
            string processorSerialNumber, Side processorSide)
        {
            IProcessor demoProcessor =
                new DemoProcessorFactory().Create(ProcessorType.Opus4Variant0, processorId, processorSerialNumber,
                    processorSide);

            var processorData = new DataContainer();
            processorData.Add(new ProcessorDeviceInformation());

            await demoProcessor.ReadData(processorData);

            // Takes the device information instance back from the container after ReadData; its Id
            // and Type feed the descriptor and the model.
            var processorDeviceInformation = processorData.FindService<IProcessorDeviceInformation>();

            // Create descriptor
            var processorDescriptor =
                new BluetoothProcessorDescriptor(processorDeviceInformation.Id, processorSide, processorDeviceInformation.Type);

            // Create model
            var medicalDevice = new MedicalDevice
            {
                OwnerId = user.Id,
                Owner = user.FullName,
                Name = "SONNET 2",
                Side = processorSide,
                Icon = processorSide == Side.Left ? "SonnetLeft.png" : "SonnetRight.png",
                ProcessorImplantType = ImplantType.None,
                Type = MedicalDeviceType.Processor,
                ProcessorType = Models.ProcessorType.Opus4,
                SerialNumber = processorSerialNumber,
                Id = processorDeviceInformation.Id,
                Descriptor = processorDescriptor.Get().Serialize(),
                Programs = new System.Collections.ObjectModel.ObservableCollection<Models.Program>
                {
                    new Models.Program()
                    {
                        Number = 1,
                        Label = "1"
                    },
                     new Models.Program()
                    {
                        Number = 2,
                        Label = "2"
                    },
                     new Models.Program()
                    {
                        Number = 3,
                        Label = "3"
                    },
                     new Models.Program()
                    {
                        Number = 4,
                        Label = "4"
                    },
                },
                MedicalDeviceSettings = new MedicalDeviceSettings
                {
                    IsVolumeEnabled = true,
                    IsSensitivityEnabled = true,
                    IsDefaultEnabled = true,
                    IsActivatedMicrophoneEnabled = true,
                    IsActivatedMTMixedEnabled = true,
                    IsActivatedTelecoilEnabled = true,
                    IsProgram1Enabled = true,
                    IsProgram2Enabled = true,
                    IsProgram3Enabled = true,
                    IsProgram4Enabled = true
                }
            };

            // Changes the passed user object in place; nothing is saved here.
            user.MedicalDevices.Add(medicalDevice);
        }
    }
}
