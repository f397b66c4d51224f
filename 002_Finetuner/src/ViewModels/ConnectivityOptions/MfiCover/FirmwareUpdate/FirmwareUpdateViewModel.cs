/*
 * Drives the MFi cover firmware update screen. LoadAsync downloads the firmware image from the
 * backend once and caches it in a field. Next then sends the cached image through IFirmwareUpdate
 * while reporting progress, and a success dialog follows. If the download failed, Next retries the
 * download only, and the user must press again to update. When the platform does not support
 * hearing aids, the constructor shows an error and LoadAsync returns early. Next stays disabled
 * there and Cancel stays enabled. The CancellationTokenSource made in LoadAsync supplies the token
 * for both the download and the update.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Finetuner.Resource;
using Finetuner.Services.PlatformInfo;
using Finetuner.Utils;
using Finetuner.ViewModels.Adapters;
using Welsarex.Asgard.Backend.Models.Common;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.FirmwareUpdate
{
    public class FirmwareUpdateViewModel : BaseViewModel
    {
        public string NextButtonText
        {
            get => nextButtonText;
            private set => SetProperty(ref nextButtonText, value);
        }
        public Command NextCommand { get; }
        public Command CancelCommand { get; }

        public double AnimationDuration
        {
            get => animationDuration;
            private set => SetProperty(ref animationDuration, value);
        }
        public double Progress
        {
            get => progress;
            private set => SetProperty(ref progress, value);
        }
        public bool HideProgress
        {
            get => hideProgress;
            private set => SetProperty(ref hideProgress, value);
        }
        public string MessageTitle
        {
            get => messageTitle;
            set => SetProperty(ref messageTitle, value);
        }
        public string MessageSubtitle
        {
            get => messageSubtitle;
            set => SetProperty(ref messageSubtitle, value);
        }
        public bool ErrorOccurred
        {
            get => errorOccurred;
            private set => SetProperty(ref errorOccurred, value);
        }

        /// <summary>
        /// Get-only, so it can be set only in the constructor; it becomes false when the platform
        /// lacks hearing aid support.
        /// </summary>
        public bool IsAndroidVersionSupported { get; } = true;

        public bool IsLeftDeviceVisible
        {
            get => isLeftDeviceVisible;
            set => SetProperty(ref isLeftDeviceVisible, value);
        }

        private string nextButtonText = AppResource.General_Next_btn;
        private double animationDuration = 200;
        private double progress = 0;
        private bool hideProgress = false;
        private bool errorOccurred = false;
        private bool isLeftDeviceVisible = false;
        private string messageTitle;
        private string messageSubtitle;

        private readonly IAnalyticsService analyticsService;
        private readonly INavigation navigation;
        private readonly IModalNavigation modalNavigation;
        private readonly IDialog dialog;
        private readonly IFirmwareUpdate firmwareUpdate;
        private readonly IMfiFirmwareBackend firmwareBackend;
        private readonly IPlatformInfo platformInfo;
        /// <summary>
        /// Download failures use the backend mapper as it is, with no extra handlers.
        /// </summary>
        private readonly ExceptionErrorMapper exceptionMapperDownloadFirmware = CommonExceptionErrorMappers.BackendMapper;
        private readonly ExceptionErrorMapper exceptionErrorMapperPerformUpdate;

        private CancellationTokenSource cts;
        /// <summary>
        /// Starts false, so both commands stay disabled until LoadAsync finishes or the
        /// unsupported-platform branch enables them.
        /// </summary>
        private bool canExecute;
        /// <summary>
        /// Guards Next alone, so Cancel can stay enabled while Next is blocked on an unsupported
        /// platform.
        /// </summary>
        private bool canNextExecute = true;
        /// <summary>
        /// Null until a download succeeds. After that it is kept for every later update attempt.
        /// </summary>
        private byte[] firmware;

        public FirmwareUpdateViewModel(
            INavigation navigation,
            IModalNavigation modalNavigation,
            IDialog dialog,
            IFirmwareUpdate firmwareUpdate,
            IMfiFirmwareBackend firmwareBackend,
            IPlatformInfo platformInfo,
            IAnalyticsService analyticsService)
        {
            this.analyticsService = analyticsService;
            this.navigation = navigation;
            this.modalNavigation = modalNavigation;
            this.dialog = dialog;
            this.firmwareUpdate = firmwareUpdate;
            this.firmwareBackend = firmwareBackend;
            this.platformInfo = platformInfo;

            NextCommand = new Command(async _ => await OnNextCommand(), _ => canExecute && canNextExecute);
            CancelCommand = new Command(async _ => await OnCancelCommand(), _ => canExecute);

            // Two handlers for FirmwareUpdateException are told apart by Reason; a reason other
            // than Unknown or Timeout falls through to the Bluetooth LE base mapper.
            exceptionErrorMapperPerformUpdate = ExceptionErrorMapperBuilder.New(CommonExceptionErrorMappers.BluetoothLeMapper)
                .AddExceptionHandler(typeof(NoDevicesFoundException), AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevices_title, platformInfo.ReturnForPlatform(AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevicesNoLocation_error, AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevices_error))
                .AddExceptionHandler(typeof(MoreThanOneDeviceFoundException), AppResource.ConnectivityOptions_AudioStream_Configuration_MoreThanOne_title, AppResource.ConnectivityOptions_AudioStream_Configuration_MoreThanOne_error)
                .AddExceptionHandler<FirmwareUpdateException>(AppResource.ConnectivityOptions_AudioStream_FirmwareUpdates_GeneralError_title, AppResource.ConnectivityOptions_AudioStream_FirmwareUpdates_GeneralError_txt, e => e.Reason == FirmwareUpdateErrorReason.Unknown)
                .AddExceptionHandler<FirmwareUpdateException>(AppResource.ConnectivityOptions_AudioStream_FirmwareUpdates_GeneralError_title, AppResource.ConnectivityOptions_AudioStream_FirmwareUpdate_Connection_error, e => e.Reason == FirmwareUpdateErrorReason.Timeout)
                .Build();

            if (!platformInfo.SupportsHearingAids)
            {
                // Enabling both commands and then disabling Next leaves only Cancel usable.
                ShowError(AppResource.General_Android_NotSupported_title, AppResource.General_Android_NotSupported_QAndHigher_txt);
                IsAndroidVersionSupported = false;
                ChangeCanExecute(true);
                ChangeCanNextExecute(false);
            }
            else
            {
                // Stays busy until LoadAsync has fetched the firmware.
                IsBusy = true;
                ShowInstructions();
            }
            // Tracked on every construction, whether or not the platform is supported.
            analyticsService.TrackEvent("MFiCoverFirmwareUpdateScreenOpened");
        }

        public override async Task LoadAsync(object parameter = null)
        {
            await base.LoadAsync(parameter);
            if (!IsAndroidVersionSupported)
                return;

            // Cancels any download still running from an earlier load before the source is
            // replaced.
            cts?.Cancel();

            cts = new CancellationTokenSource();

            // A failed download is shown as an error rather than thrown, so the commands below are
            // still enabled. Next then retries the download.
            await CheckAndDownloadFirmware();

            ChangeCanExecute(true);
            IsLeftDeviceVisible = true;
            IsBusy = false;
        }

        /// <summary>
        /// Downloads only when no firmware is cached. On success the instructions are shown again.
        /// On failure the mapped error is shown and firmware stays null, which sends the next Next
        /// press back here.
        /// </summary>
        private async Task CheckAndDownloadFirmware()
        {
            if (firmware == null)
            {
                try
                {
                    HideProgress = true;
                    // Passes 5000 as the timeout and the load's token.
                    firmware = await firmwareBackend.DownloadMfiFirmware(5000, cts.Token);
                    ShowInstructions();
                }
                catch (Exception e)
                {
                    exceptionMapperDownloadFirmware.Map(e, ShowError);
                }
            }
        }

        public override async Task UnloadAsync(object parameter = null)
        {
            await base.UnloadAsync(parameter);
            cts?.Cancel();
        }

        private void ChangeCanExecute(bool canExecute)
        {
            this.canExecute = canExecute;
            NextCommand.ChangeCanExecute();
            CancelCommand.ChangeCanExecute();
        }
        private void ChangeCanNextExecute(bool canNextExecute)
        {
            this.canNextExecute = canNextExecute;
            NextCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Example: the first press after a good load resets the texts and pauses. Because firmware
        /// is set, it skips the download branch and performs the update. After the update succeeds,
        /// the dialog decides between closing the screen and showing the instructions again. Both
        /// commands are disabled for the whole run.
        /// </summary>
        private async Task OnNextCommand()
        {
            IsBusy = true;
            ChangeCanExecute(false);

            // Clears any earlier error text before a new attempt.
            ShowInstructions();
            await Task.Delay(1000);

            // This press only retries the download; the update waits for the next press.
            if (firmware == null)
            {
                await CheckAndDownloadFirmware();
                await Task.Delay(1000);
                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }
            try
            {
                Progress = 0;
                HideProgress = false;
                // Converts the reported percentage to a 0 to 1 fraction, so 45 becomes 0.45.
                firmwareUpdate.ProgressEvent += (sender, args) =>
                {
                    Progress = args.Percentage / 100d;
                };
                // The transfer speed is chosen per platform.
                var firmwareUpdateSpeed = platformInfo.ReturnForPlatform(FirmwareUpdateSpeed.Fast, FirmwareUpdateSpeed.Slow);
                await firmwareUpdate.PerformUpdate(firmware, firmwareUpdateSpeed, cts.Token);
                HideProgress = true;
            }
            catch (Exception e)
            {
                // firmware is kept, so Try again resends the same image without downloading it
                // again.
                exceptionErrorMapperPerformUpdate.Map(e, ShowError);

                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }

            // A false choice closes the screen. A true choice brings back the instructions and
            // enables the commands, so another update can run with the cached image.
            var choice = await dialog.DisplayDialog("success.png", AppResource.General_Success_dialog, AppResource.ConnectivityOptions_AudioStream_FirmwareUpdates_Success_dialog, AppResource.General_No_btn, AppResource.General_Yes_txt);
            // Tracked after the dialog closes, whichever choice was made.
            analyticsService.TrackEvent("MFiCoverUpdateSuccessful");
            if (!choice)
            {
                await modalNavigation.PopAsync();
            }
            else
            {
                ShowInstructions();
                ChangeCanExecute(true);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Closes the screen without asking for confirmation, unlike the reading step.
        /// </summary>
        private async Task OnCancelCommand()
        {
            await modalNavigation.PopAsync();
        }

        /// <summary>
        /// Also used as the callback for both exception mappers, which pass a title and text.
        /// </summary>
        private void ShowError(string title, string subtitle)
        {
            MessageTitle = title;
            MessageSubtitle = subtitle;
            NextButtonText = AppResource.General_TryAgain_btn;
        }

        /// <summary>
        /// Leaves the title empty; the subtitle text depends on the platform.
        /// </summary>
        private void ShowInstructions()
        {
            MessageTitle = string.Empty;
            MessageSubtitle = platformInfo.ReturnForPlatform(AppResource.ConnectivityOptions_AudioStream_FirmwareUpdate_InfoLocation_txt, AppResource.ConnectivityOptions_AudioStream_FirmwareUpdate_Info_txt);
            NextButtonText = AppResource.General_Next_btn;
        }
    }
}
