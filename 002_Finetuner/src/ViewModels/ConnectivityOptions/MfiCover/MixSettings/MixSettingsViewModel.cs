/*
 * Lists the connected devices with their mix setting and writes a changed setting back to a
 * device. LoadAsync creates a fresh CancellationTokenSource, checks platform support and fills
 * ConnectedDevices through ReloadDevices. UnloadAsync cancels that source, so a pending mix write
 * stops when the page is left. Two ExceptionErrorMappers turn failures into a title and message.
 * Read errors appear inline through ShowError, which also relabels the Next button for retry,
 * while write errors open a dialog that offers a reload or leaving the page. One canExecute flag
 * gates both commands, and mixLock lets only one mix write run at a time.
 */
using Arendi.BleLibrary;
using Finetuner.Models;
using Finetuner.Services.PlatformInfo;
using Finetuner.Utils;
using Finetuner.ViewModels.Adapters;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.MixSettings
{
    using Resource = Finetuner.Resource.AppResource;
    public class MixSettingsViewModel : BaseViewModel
    {
        private readonly INavigation navigation;
        private readonly IMfiConnectedDevices mfiConnectedDevices;
        private readonly IMfiMixEnabler mfiMixEnabler;
        private readonly IBluetoothLe bluetoothLe;
        private readonly IDialog dialog;
        private readonly IPlatformInfo platformInfo;

        /// <summary>
        /// readingErrorMapper serves ReloadDevices and writingErrorMapper serves OnMixCommand. Both
        /// start from the shared Bluetooth LE mapper and add entries for no devices found and for
        /// IOException.
        /// </summary>
        private readonly ExceptionErrorMapper readingErrorMapper;
        private readonly ExceptionErrorMapper writingErrorMapper;
        private string nextCommandText;
        private string errorTitle;
        private string errorSubtitle;

        private CancellationTokenSource cts;

        public Command NextCommand { get; }

        public string NextCommandText
        {
            get => nextCommandText;
            set => SetProperty(ref nextCommandText, value);
        }

        public Command MixCommand { get; }

        public ObservableCollection<ConnectedMixDevice> ConnectedDevices { get; } = new ObservableCollection<ConnectedMixDevice>();

        public bool IsNextButtonVisible
        {
            get => isNextButtonVisible;
            set => SetProperty(ref isNextButtonVisible, value);
        }

        public bool ErrorOccured
        {
            get => this.errorOccured; 
            set => this.SetProperty(ref this.errorOccured, value);
        }

        public string ErrorTitle
        {
            get => this.errorTitle;
            set => this.SetProperty(ref this.errorTitle, value);
        }

        public string ErrorSubtitle
        {
            get => this.errorSubtitle;
            set => this.SetProperty(ref this.errorSubtitle, value);
        }

        /// <summary>
        /// Stays false until LoadAsync finishes, so neither command can run while the first device
        /// read is in progress.
        /// </summary>
        bool canExecute = false;
        bool isNextButtonVisible = true;
        bool errorOccured = false;

        /// <summary>
        /// Initial count 1: a second mix toggle waits until the first write, including any error
        /// dialog and reload, has released the lock.
        /// </summary>
        readonly SemaphoreSlim mixLock = new SemaphoreSlim(1);
        /// <summary>
        /// Milliseconds a mix write may run before the busy indicator appears; a write that
        /// finishes within 1000 ms shows no busy state.
        /// </summary>
        public readonly int IsBusyDelay = 1000;

        public MixSettingsViewModel(
              INavigation navigation,
              IMfiConnectedDevices mfiConnectedDevices,
              IMfiMixEnabler mfiMixEnabler,
              IDialog dialog,
              IPlatformInfo platformInfo)
        {
            this.navigation = navigation;
            this.mfiConnectedDevices = mfiConnectedDevices;
            this.mfiMixEnabler = mfiMixEnabler;
            this.dialog = dialog;
            this.platformInfo = platformInfo;

            NextCommand = new Command(async () => await OnNextCommand(), () => canExecute);
            NextCommandText = Resource.General_Next_btn;
            MixCommand = new Command(async (device) => await OnMixCommand(device), // the XAML binding action parameter cannot be null - see https://github.com/dotnet/maui/issues/8511#issuecomment-1204706422
                canExecute: _ => canExecute);

            this.readingErrorMapper = ExceptionErrorMapperBuilder
                .New(CommonExceptionErrorMappers.BluetoothLeMapper)
                .AddExceptionHandler(
                    typeof(NoDevicesFoundException),
                    Resource.ConnectivityOptions_AudioStream_Configuration_NoDevices_title,
                    this.platformInfo.ReturnForPlatform<string>(
                        iOS: Resource.ConnectivityOptions_AudioStream_Configuration_NoDevices_error,
                        android: Resource.ConnectivityOptions_AudioStream_Configuration_NoDevices_error))
                .AddExceptionHandler(
                    typeof(IOException),
                    Resource.ConnectivityOptions_AudioStream_Configuration_ReadingFailed_title,
                    this.platformInfo.ReturnForPlatform<string>(
                        iOS: Resource.ConnectivityOptions_AudioStream_Configuration_ReadingFailed_error,
                        android: Resource.ConnectivityOptions_AudioStream_Configuration_ReadingFailed_error))
                .Build();

            this.writingErrorMapper = ExceptionErrorMapperBuilder
                .New(CommonExceptionErrorMappers.BluetoothLeMapper)
                .AddExceptionHandler(
                    typeof(NoDevicesFoundException),
                    Resource.ConnectivityOptions_AudioStream_Configuration_NoDevices_title,
                    Resource.ConnectivityOptions_AudioStream_Configuration_NoDevices_error)
                .AddExceptionHandler(
                    typeof(IOException),
                    Resource.ConnectivityOptions_AudioStream_Settings_WritingFailed_title,
                    Resource.ConnectivityOptions_AudioStream_Settings_WritingFailed_txt)
                .Build();

            this.IsBusy = true;
        }

        public override async Task LoadAsync(object parameter = null)
        {
            await base.LoadAsync(parameter);

            // Any source left from an earlier visit is cancelled and disposed before a new one
            // replaces it, so each page visit gets its own token.
            CancelAndDisposeCancellationToken();
            cts = new CancellationTokenSource();

            // Without hearing-aid support no read is attempted: the error is shown, the Next
            // button is hidden, and the commands are enabled so the page stays usable.
            if (!this.platformInfo.SupportsHearingAids)
            {
                ShowError(Resource.General_Android_NotSupported_title, Resource.General_Android_NotSupported_QAndHigher_txt);
                IsNextButtonVisible = false;
                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }

            await ReloadDevices();
            IsBusy = false;
            ChangeCanExecute(true);
        }

        public override async Task UnloadAsync(object parameter = null)
        {
            await base.UnloadAsync(parameter);

            this.CancelAndDisposeCancellationToken();
        }

        /// <summary>
        /// Each step is wrapped separately so that an exception from Cancel or Dispose, such as one
        /// on an already disposed source, does not stop unloading.
        /// </summary>
        private void CancelAndDisposeCancellationToken()
        {
            try { this.cts?.Cancel(); } catch (Exception) { /* ignore */ }
            try { this.cts?.Dispose(); } catch (Exception) { /* ignore */ }
        }

        private async Task ReloadDevices()
        {
            // The list is rebuilt from scratch each time, so toggles that were not written are
            // replaced by the state the devices report.
            ConnectedDevices.Clear();

            // HideError sets the Next label to the done resource; a failure below calls ShowError,
            // which switches it to the try-again resource.
            HideError();

            try
            {
                // 5000 is passed as the timeout, and the default token means that leaving the page
                // does not cancel this read.
                var devices = await this.mfiConnectedDevices.GetConnectedMfiDevices(5000, default);

                foreach (var device in devices)
                {
                    var mixHolder = new ConnectedMixDevice(
                        device.Uuid,
                        GetUserName(device.DeviceName),
                        device.Side,
                        device.MixEnabled);

                    ConnectedDevices.Add(mixHolder);
                }

                // show "No Device Found" 
                if (ConnectedDevices.Count == 0)
                    throw new NoDevicesFoundException();

            }
            catch (Exception e)
            {
                // Every failure becomes an inline error, including the NoDevicesFoundException
                // thrown above for an empty list; devices added before a failure stay in the list.
                this.readingErrorMapper.Map(e, out var title, out var message);
                ShowError(title, message);
            }
        }


        /// <summary>
        /// Returns the part of the device name before its last "'",
        /// limited to 7 characters. An empty name, or a name that starts
        /// with its last "'", gives "Hearing Device".
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        private string GetUserName(string deviceName)
        {
            // A null name throws NullReferenceException here. The loop below keeps only the last
            // quote. Example: "Abcdefgh'x" has its last quote at index 8, giving "Abcdefgh", which
            // is cut to "Abcdefg"; "ab'c'd" keeps "ab'c".
            if (deviceName.Length == 0)
                return "Hearing Device";

            int index = -1;
            for (int i = 0; i < deviceName.Length; i++)
            {
                if (deviceName[i] == '\'')
                    index = i;
            }

            if (index == -1)
            {
                return deviceName.Length < 7 ?
                    deviceName :
                    deviceName.Substring(0, 7);
            }
            else if (index == 0)
                return "Hearing Device";

            string s = deviceName.Substring(0, index);

            return s.Length < 7 ?
                s :
                s.Substring(0, 7);
        }

        private void ChangeCanExecute(bool enable)
        {
            canExecute = enable;
            NextCommand.ChangeCanExecute();
            MixCommand.ChangeCanExecute();
        }

        private async Task OnMixCommand(object device)
        {
            // Commands are disabled before waiting on mixLock, so the UI stops new taps even while
            // an earlier write still holds the lock.
            ChangeCanExecute(enable: false);
            var mixDevice = (ConnectedMixDevice)device;

            await mixLock.WaitAsync();

            // The switch is flipped before the write, and EnableMix sends this new value.
            mixDevice.MixEnabled = !mixDevice.MixEnabled;

            // AutoReset false makes the timer fire once. If the write is still running after
            // IsBusyDelay, Elapsed sets IsBusy, and the finally block disposes the timer and
            // clears IsBusy either way.
            var timer = new System.Timers.Timer(IsBusyDelay)
            {
                AutoReset = false
            };

            timer.Elapsed += delegate (object sender, ElapsedEventArgs e)
            {
                IsBusy = true;
            };
            
            timer.Enabled = true;

            try
            {
                CancellationToken token = default;

                try
                {
                    // Reading cts.Token inside the try lets the when filter tell a cancellation
                    // caused by UnloadAsync apart from other errors.
                    token = cts.Token;
                    await this.mfiMixEnabler.EnableMix(mixDevice.Uuid, mixDevice.MixEnabled, 5000, token);
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    // The page was left; nothing to show.
                }
                catch (Exception e)
                {
                    // show "error popup"
                    IsBusy = true;
                    // Example: an IOException maps to the writing-failed title and text, while
                    // types without a handler here go to the Bluetooth LE mapper.
                    this.writingErrorMapper.Map(e, out string title, out string message);

                    // A true response reloads the device list, which also resets the flipped
                    // switch to what the devices report; otherwise the page is popped.
                    bool response = await dialog.DisplayDialog(
                        "error.png",
                        title,
                        message,
                        Resource.General_Cancel_btn,
                        Resource.General_TryAgain_btn, true);

                    if (response)
                    {
                        // will do the task again, 
                        // clean the entire device list then add the devices
                        // that are still connected to our software
                        await ReloadDevices();
                    }
                    else
                    {
                        await navigation.PopAsync(true);                       
                    }

                }
            }
            finally
            {
                try { timer.Dispose(); } catch (Exception) { /* ignore */ }
                IsBusy = false;
            }

            mixLock.Release();
            ChangeCanExecute(enable: true);
        }


        private async Task OnNextCommand()
        {
            // Next doubles as retry. While an error is shown it reloads the list and re-enables
            // the commands; otherwise it pops the page and leaves the commands disabled and IsBusy
            // set.
            IsBusy = true;
            ChangeCanExecute(false);

            if (ErrorOccured)
            {
                await ReloadDevices();
                ChangeCanExecute(true);
                IsBusy = false;
            }
            else
            {
                await navigation.PopAsync(animated: true);
            }
        }

        /// <summary>
        /// ShowError and HideError keep ErrorOccured and the Next label in step, and OnNextCommand
        /// relies on that to choose between retrying and leaving.
        /// </summary>
        private void ShowError(string title, string subtitle)
        {
            ErrorOccured = true;
            ErrorTitle = title;
            ErrorSubtitle = subtitle;
            NextCommandText = Resource.General_TryAgain_btn;
        }

        private void HideError()
        {
            ErrorOccured = false;
            NextCommandText = Resource.General_Done_btn;
        }
    }
}
