/*
 * Runs the wizard step that reads the left and/or right MFi cover before setup. Each press of Next
 * searches for one side through IMfiCoverDeviceFinder. The scan results stay in fields between
 * presses, so a side already found is not searched again, and UpdateInstructions uses them to
 * choose the next prompt. Once every selected side is found, the results are packed into an
 * MfiCoverReadingResult and the setup page is pushed. The fields are then cleared. LoadAsync
 * creates the CancellationTokenSource whose token every search uses, so it has to run before Next
 * is pressed.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Finetuner.Resource;
using Finetuner.Services.PlatformInfo;
using Finetuner.Utils;
using Finetuner.ViewModels.Adapters;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard
{
    public class MfiCoverReadingViewModel : BaseViewModel
    {
        public Command NextCommand { get; }
        public Command CancelCommand { get; }

        public bool ShowLeftDevice
        {
            get => showLeftDevice;
            private set => SetProperty(ref showLeftDevice, value);
        }

        public bool ShowLeftError
        {
            get => showLeftError;
            private set => SetProperty(ref showLeftError, value);
        }

        public bool ShowRightDevice
        {
            get => showRightDevice;
            private set => SetProperty(ref showRightDevice, value);
        }

        public bool ShowRightError
        {
            get => showRightError;
            private set => SetProperty(ref showRightError, value);
        }

        public string MessageTitle
        {
            get => messageTitle;
            set => SetProperty(ref messageTitle, value);
        }
        public string NextButtonText
        {
            get => nextButtonText;
            set => SetProperty(ref nextButtonText, value);
        }
        public string MessageSubtitle
        {
            get => messageSubtitle;
            set => SetProperty(ref messageSubtitle, value);
        }

        /// <summary>
        /// Shared by both commands. Changing it goes through ChangeCanExecute so the bound buttons
        /// query it again.
        /// </summary>
        private bool canExecute = true;
        private bool showLeftDevice = false;
        private bool showLeftError = false;
        private bool showRightDevice = false;
        private bool showRightError = false;
        private string messageTitle = "";
        private string nextButtonText = "";
        private string messageSubtitle = "";

        private readonly IAnalyticsService analyticsService;
        private readonly INavigation navigation;
        private readonly IModalNavigation modalNavigation;
        private readonly IDialog dialog;

        private readonly IMfiCoverDeviceFinder deviceFinder;
        private readonly IMfiCoverSetupPageCreator setupPageCreator;
        private readonly IBluetoothLe bluetoothLe;
        private readonly IPlatformInfo platformInfo;
        private readonly MfiCoverSelectionResult selectionResult;
        private readonly ExceptionErrorMapper exceptionErrorMapper;

        /// <summary>
        /// Replaced on each LoadAsync and cancelled on unload; its token is passed to each device
        /// search.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Null until that side is found. Cleared after the setup page is pushed, so the next run
        /// starts again with the first selected side.
        /// </summary>
        private MfiCoverScanResult leftCoverScanResult;
        private MfiCoverScanResult rightCoverScanResult;

        public MfiCoverReadingViewModel(IAnalyticsService analyticsService, IModalNavigation modalNavigation, INavigation navigation, IDialog dialog, IMfiCoverDeviceFinder deviceFinder, IBluetoothLe bluetoothLe, IMfiCoverSetupPageCreator setupPageCreator, IPlatformInfo platformInfo, MfiCoverSelectionResult selectionResult)
        {
            this.analyticsService = analyticsService;
            this.modalNavigation = modalNavigation;
            this.navigation = navigation;
            this.dialog = dialog;
            this.deviceFinder = deviceFinder;
            this.bluetoothLe = bluetoothLe;
            this.setupPageCreator = setupPageCreator;
            this.platformInfo = platformInfo;
            this.selectionResult = selectionResult;

            // Starts from the Bluetooth LE mapper and adds a title and text for no device found,
            // more than one device found and IOException. ReturnForPlatform picks one of two
            // no-device texts depending on the platform.
            this.exceptionErrorMapper = ExceptionErrorMapperBuilder.New(CommonExceptionErrorMappers.BluetoothLeMapper)
                .AddExceptionHandler(typeof(NoDevicesFoundException), AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevices_title, platformInfo.ReturnForPlatform(AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevicesNoLocation_error, AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevices_error))
                .AddExceptionHandler(typeof(MoreThanOneDeviceFoundException), AppResource.ConnectivityOptions_AudioStream_Configuration_MoreThanOne_title, AppResource.ConnectivityOptions_AudioStream_Configuration_MoreThanOne_error)
                .AddExceptionHandler(typeof(IOException), AppResource.ConnectivityOptions_AudioStream_Configuration_ReadingFailed_title, AppResource.ConnectivityOptions_AudioStream_Configuration_ReadingFailed_error)
                .Build();

            NextCommand = new Command(async () => await OnNextCommand(), () => canExecute);
            CancelCommand = new Command(async () => await OnCancelCommand(), () => canExecute);

            // With no scans yet, this prompts for the left cover if it was selected, otherwise for
            // the right.
            UpdateInstructions();
        }

        public override async Task LoadAsync(object parameter = null)
        {
            await base.LoadAsync(parameter);

            // Stops a search still running from an earlier load before the source is replaced.
            cts?.Cancel();
            cts = new CancellationTokenSource();
            UpdateInstructions();
        }

        public override async Task UnloadAsync(object parameter = null)
        {
            await base.UnloadAsync(parameter);
            cts?.Cancel();
        }

        /// <summary>
        /// Command.ChangeCanExecute raises CanExecuteChanged, so buttons bound to either command
        /// read canExecute again.
        /// </summary>
        private void ChangeCanExecute(bool value)
        {
            canExecute = value;
            NextCommand.ChangeCanExecute();
            CancelCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Example with both sides selected: the first press finds the left cover and returns with
        /// the right prompt. The second press skips the left block, finds the right cover and moves
        /// on. With only one side selected, a single press finishes. A failed search sets that
        /// side's error flag, shows the mapped error and returns, keeping any side already found.
        /// </summary>
        private async Task OnNextCommand()
        {
            IsBusy = true;
            ChangeCanExecute(false);


            if (leftCoverScanResult == null && selectionResult.SetupLeftMfiCover)
            {
                // Set before the one-second pause, so the left device shows while the app waits
                // and searches.
                ShowLeftDevice = true;
                await Task.Delay(1000);
                try
                {
                    // Passes null as the first argument. The right-side search passes the left
                    // cover's UUID in that position.
                    leftCoverScanResult = await deviceFinder.FindMfiCoverDevice(null, 3000, cts.Token);
                    ShowLeftError = false;
                    // Stops here so the user can get the right cover ready. The next press skips
                    // the left block because leftCoverScanResult is now set.
                    if (selectionResult.SetupRightMfiCover)
                    {
                        UpdateInstructions();
                        ChangeCanExecute(true);
                        IsBusy = false;
                        return;

                    }
                }
                catch (Exception e)
                {
                    // leftCoverScanResult stays null, so the next press retries the left side.
                    ShowLeftError = true;
                    // Map hands the title and text for this exception to UpdateErrorInstructions,
                    // which also turns Next into Try again.
                    exceptionErrorMapper.Map(e, UpdateErrorInstructions);

                    ChangeCanExecute(true);
                    IsBusy = false;
                    return;
                }
            }

            if (rightCoverScanResult == null && selectionResult.SetupRightMfiCover)
            {
                ShowRightDevice = true;
                await Task.Delay(1000);
                try
                {
                    // leftCoverScanResult?.Uuid is null when only the right side was selected.
                    rightCoverScanResult = await deviceFinder.FindMfiCoverDevice(leftCoverScanResult?.Uuid, 3000, cts.Token);
                    ShowRightError = false;
                }
                catch (Exception e)
                {
                    ShowRightError = true;
                    exceptionErrorMapper.Map(e, UpdateErrorInstructions);

                    ChangeCanExecute(true);
                    IsBusy = false;
                    return;
                }
            }

            // A failed search returns earlier, so each selected side has a scan result here. An
            // unselected side passes null for both of its values.
            var readingResult = new MfiCoverReadingResult(leftCoverScanResult?.Uuid, rightCoverScanResult?.Uuid, leftCoverScanResult?.DeviceId, rightCoverScanResult?.DeviceId);

            // The next step gets a new MfiCoverWriter built on this view model's Bluetooth LE
            // instance.
            var nextViewModel = new MfiCoverSetupViewModel(analyticsService, modalNavigation, dialog, new MfiCoverWriter(bluetoothLe), readingResult);
            var page = setupPageCreator.CreatePage(nextViewModel);
            await navigation.PushAsync(page);

            // Reset only after navigation, so a later press or load begins again with the first
            // selected side.
            leftCoverScanResult = null;
            rightCoverScanResult = null;
            ShowLeftDevice = false;
            ShowRightDevice = false;
            ChangeCanExecute(true);
            IsBusy = false;
        }

        /// <summary>
        /// Both commands stay disabled while the confirmation dialog is open. A true response
        /// closes the modal wizard; otherwise both are enabled again.
        /// </summary>
        private async Task OnCancelCommand()
        {
            ChangeCanExecute(false);
            
            var response = await dialog.DisplayDialog("", AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog, AppResource.General_No_btn, AppResource.General_Yes_txt);
            if (response)
            {
                await modalNavigation.PopAsync();
            }
            else
            {
                ChangeCanExecute(true);
            }
        }
        
        /// <summary>
        /// Prompts for the first side still missing, left before right. When every selected side is
        /// found, the texts are left as they are.
        /// </summary>
        private void UpdateInstructions()
        {
            if (leftCoverScanResult == null && selectionResult.SetupLeftMfiCover)
            {
                ShowLeftDevice = true;

                NextButtonText = AppResource.General_Next_btn;
                MessageTitle = AppResource.ConnectivityOptions_AudioStream_Configuration_Left_title;
                MessageSubtitle = platformInfo.ReturnForPlatform(AppResource.ConnectivityOptions_AudioStream_Configuration_LeftInfoLocation_txt, AppResource.ConnectivityOptions_AudioStream_Configuration_LeftInfo_txt);
            }
            else if (rightCoverScanResult == null && selectionResult.SetupRightMfiCover)
            {

                ShowRightDevice = true;



                NextButtonText = AppResource.General_Next_btn;
                MessageTitle = AppResource.ConnectivityOptions_AudioStream_Configuration_Right_title;
                MessageSubtitle = platformInfo.ReturnForPlatform(AppResource.ConnectivityOptions_AudioStream_Configuration_RightInfoLocation_txt, AppResource.ConnectivityOptions_AudioStream_Configuration_RightInfo_txt);
            }
        }

        /// <summary>
        /// Fills the message with the mapped error and changes Next to Try again. The next press
        /// overwrites this through UpdateInstructions once a search succeeds.
        /// </summary>
        private void UpdateErrorInstructions(string title, string subtitle)
        {
            NextButtonText = AppResource.General_TryAgain_btn;
            MessageTitle = title;
            MessageSubtitle = subtitle;
        }
    }
}
