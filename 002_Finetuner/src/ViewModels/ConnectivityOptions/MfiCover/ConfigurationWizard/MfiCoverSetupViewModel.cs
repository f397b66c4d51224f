/*
 * Collects a short name from the user and writes an MFi cover configuration built from that name
 * and the hearing device IDs read earlier. OnTextChanged cleans the input and sets the validity
 * flags that OnNextCommand checks before writing. CreateMfiConfiguration turns the name into a
 * display name and adds the UUID and device ID for each side present in the reading result. The
 * write runs under a CancellationTokenSource that LoadAsync creates and UnloadAsync cancels, so
 * LoadAsync must run before saving, and a cancelled write ends silently.
 */
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Finetuner.ViewModels.Adapters;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.Utils;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Finetuner.Resource;
using System.IO;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard
{
    public class MfiCoverSetupViewModel : BaseViewModel
    {
        private readonly IAnalyticsService analyticsService;
        private readonly IModalNavigation modalNavigation;
        private readonly IDialog dialog;
        private readonly MfiCoverReadingResult readingResult;
        private readonly IMfiCoverWriter mfiWriter;
        /// <summary>
        /// The upper bound for the cleaned name; GetDeviceName accepts at most this many letters.
        /// </summary>
        private const int DeviceNameMaxLength = 7;
        private readonly ExceptionErrorMapper exceptionErrorMapper;
        /// <summary>
        /// Replaced on each LoadAsync after the previous one is cancelled; its token is passed to
        /// the writer.
        /// </summary>
        private CancellationTokenSource cts;

        public Command NextCommand { get; }
        public Command CancelCommand { get; }
        public Command TextChangedCommand { get; }
        private bool canExecute = true;

        private string deviceName = "";
        public string DeviceName
        {
            get => deviceName;
            set => SetProperty(ref deviceName, value);
        }

        private bool inputValid = false;
        public bool InputValid {
            get => inputValid;
            set => SetProperty(ref inputValid, value);
        }

        private bool deviceNameTooLong = false;
        public bool DeviceNameTooLong
        {
            get => deviceNameTooLong;
            set => SetProperty(ref deviceNameTooLong, value);
        }

        private bool deviceNameEmpty = true;
        public bool DeviceNameEmpty
        {
            get => deviceNameEmpty;
            set => SetProperty(ref deviceNameEmpty, value);
        }
        
        private string nextButtonText = "";
        public string NextButtonText
        {
            get => nextButtonText;
            set => SetProperty(ref nextButtonText, value);
        }

        /// <summary>
        /// Changed only during a save: it is 0.1 at the start, rises with each writer callback and
        /// is 1 when the write is done.
        /// </summary>
        private double progress = 0d;
        public double Progress
        {
            get => progress;
            private set => SetProperty(ref progress, value);
        }
        
        private double animationDuration = 300d;
        public double AnimationDuration
        {
            get => animationDuration;
            private set => SetProperty(ref animationDuration, value);
        }

        public MfiCoverSetupViewModel(
            IAnalyticsService analyticsService,
            IModalNavigation modalNavigation,
            IDialog dialog,
            IMfiCoverWriter mfiWriter,
            MfiCoverReadingResult readingResult
        )
        {
            this.analyticsService = analyticsService;
            this.modalNavigation = modalNavigation;
            this.dialog = dialog;
            this.readingResult = readingResult;
            this.mfiWriter = mfiWriter;
            
            exceptionErrorMapper = ExceptionErrorMapperBuilder.New(CommonExceptionErrorMappers.BluetoothLeMapper)
                .AddExceptionHandler(
                    typeof(IOException),
                    AppResource.ConnectivityOptions_AudioStream_Configuration_SetupFailed_title,
                    AppResource.ConnectivityOptions_AudioStream_Configuration_SetupFailed_error
                )
                .Build();
            
            NextCommand = new Command(async () => await OnNextCommand(), () => canExecute);
            NextButtonText = AppResource.General_Save_btn;
            CancelCommand = new Command(async () => await OnCancelCommand(), () => canExecute);
            TextChangedCommand = new Command(_ => OnTextChanged(), _ => canExecute);
        }

        public override async Task LoadAsync(object parameter = null)
        {
            await base.LoadAsync(parameter);
            cts?.Cancel();
            cts = new CancellationTokenSource();
        }

        public override async Task UnloadAsync(object parameter = null)
        {
            await base.UnloadAsync(parameter);
            cts?.Cancel();
        }

        private void ChangeCanExecute(bool value)
        {
            canExecute = value;
            NextCommand.ChangeCanExecute();
            CancelCommand.ChangeCanExecute();
        }

        /// <summary>
        /// The validation flags come from the last OnTextChanged. If it has never run,
        /// DeviceNameEmpty is still true and the save stops with the empty-name dialog.
        /// </summary>
        private async Task OnNextCommand()
        {
            IsBusy = true;
            ChangeCanExecute(false);
            Progress = 0.1;
            AnimationDuration = 300;

            if (DeviceNameTooLong)
            {
                await dialog.DisplayDialog("error.png", AppResource.General_Error_error, AppResource.ConnectivityOptions_AudioStream_DeviceNameTooLong_error, AppResource.General_OK_btn);
                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }

            if (DeviceNameEmpty)
            {
                await dialog.DisplayDialog("error.png", AppResource.General_Error_error, AppResource.ConnectivityOptions_AudioStream_DeviceNameEmpty_error, AppResource.General_OK_btn);
                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }

            try
            {
                var mfiConfig = CreateMfiConfiguration();
                // Each writer callback adds 0.2. Example: three callbacks move the value from 0.1
                // to 0.3, 0.5 and 0.7, and it then jumps to 1 on success.
                await mfiWriter.WriteConfiguration(mfiConfig, 10000, cts.Token, () => {
                    Progress += 0.2;
                    AnimationDuration = 500;
                });
                
                Progress = 1;
                AnimationDuration = 500;
                await Task.Delay(500);
                await dialog.DisplayDialog("success.png", AppResource.General_Success_dialog, AppResource.ConnectivityOptions_AudioStream_Success_dialog, AppResource.General_OK_btn);
                analyticsService.TrackEvent("MFiCoverSavingSuccessful");
                await modalNavigation.PopAsync();
            }
            catch(Exception e)
            {
                // A write cancelled by unloading ends here, with no dialog and without re-enabling
                // the commands.
                if (cts?.IsCancellationRequested ?? false) return;
                
                exceptionErrorMapper.Map(e, out var title, out var message);
                // True means Try again: the method calls itself, which restarts progress at 0.1
                // and runs validation again.
                var response = await dialog.DisplayDialog("error.png", title, message, AppResource.General_Close_btn, AppResource.General_TryAgain_btn);
                if (response)
                {
                    await OnNextCommand();
                    return;
                }
                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }
        }

        private MfiCoverConfiguration CreateMfiConfiguration()
        {
            // When both sides are present, the plural form of the display name is used.
            var modifiedDeviceName = GetDeviceName(DeviceName, readingResult.HasLeftMfiCoverHearingIds && readingResult.HasRightMfiCoverHearingIds);
            // Every branch of GetDeviceName stays within the 22 characters checked here.
            if (modifiedDeviceName.Length > 22)
                throw new Exception("Invalid device name length.");
            var builder = MfiCoverConfigurationBuilder.New()
                .SetDeviceName(modifiedDeviceName);
            
            if (readingResult.HasLeftMfiCoverHearingIds) {
                builder.SetLeftUuid(readingResult.LeftMfiCoverUuid);
                builder.SetLeftDeviceId(readingResult.LeftDeviceId);
            }

            if (readingResult.HasRightMfiCoverHearingIds) {
                builder.SetRightUuid(readingResult.RightMfiCoverUuid);
                builder.SetRightDeviceId(readingResult.RightDeviceId);
            }
            
            return builder.Build();
        }

        /// <summary>
        /// Appends a suffix chosen by name length and number of sides, so the result never exceeds
        /// 22 characters. Examples: "Anna" on both sides gives "Anna's Hearing Devices" (22).
        /// "Maria" on one side gives "Maria's Hearing Device" (22). "Maria" on both sides gives
        /// "Maria's Hearing Dev." (20). Seven letters give 22. More than seven letters throws.
        /// </summary>
        private string GetDeviceName(string name, bool bilateral) {
            if(name.Length <= 4) {
                if(bilateral) {
                    return name + "'s Hearing Devices";
                } else {
                    return name + "'s Hearing Device";
                }
            } else if(name.Length == 5 && !bilateral) {
                return name + "'s Hearing Device";
            }else if(name.Length <= DeviceNameMaxLength) {
                return name + "'s Hearing Dev.";
            }
            throw new ArgumentException(nameof(name), "Name invalid.");
        }

        private async Task OnCancelCommand()
        {
            ChangeCanExecute(false);
            // A true response closes the modal and drops the typed name; otherwise the commands
            // are enabled again.
            var response = await dialog.DisplayDialog("", AppResource.General_Cancel_title, AppResource.General_CancelLooseChanges_dialog,
                AppResource.General_No_btn, AppResource.General_Yes_txt);
            if (response)
            {
                await modalNavigation.PopAsync();
                return;
            }
            
            ChangeCanExecute(true);
        }

        /// <summary>
        /// Trims the text, removes every character outside A–Z and a–z, and writes the result back
        /// to DeviceName. Example: " Jo-Ann 2" becomes "JoAnn", which has five letters and is
        /// valid.
        /// </summary>
        private void OnTextChanged()
        {
            var deviceName = DeviceName.Trim();
            deviceName = Regex.Replace(deviceName, "[^a-zA-Z]", "");
            DeviceName = deviceName;
            DeviceNameTooLong = deviceName.Length > DeviceNameMaxLength;
            DeviceNameEmpty = deviceName.Length == 0;
            InputValid = !DeviceNameTooLong && !DeviceNameEmpty;
        }
    }
}
