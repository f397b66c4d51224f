/*
 * Lets the user edit how a paired wireless relay routes three audio sources (Bluetooth HFP,
 * microphone and analog audio) to the left and right processors, and whether each source uses
 * exclusive mode. The constructor loads a streaming-information snapshot, read before this page
 * opens, into bindable flags. The side setters keep at least one side selected for each source.
 * Save packs the flags into a new WirelessRelayStreamingInformation and writes it over a freshly
 * opened relay connection. Save and Cancel share one enable flag that is cleared while either
 * runs, so a second tap cannot start overlapping work; the page closes only after a successful
 * write or a confirmed cancel.
 */
using System;
using System.Threading.Tasks;
using Finetuner.Helpers;
using Welsarex.Priririo.Finetuner.Core;
using System.Windows.Input;
using Xamarin.Forms;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.MasterCommandPayloads;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;
using Finetuner.Services.Navigation;
using Finetuner.Models;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Finetuner.ViewModels.ConnectivityOptions.AudioLinkConfiguration
{
    public class AudioLinkConfigurationViewModel : BaseViewModel
    {
        /// <summary>
        /// Endpoint of the relay being configured; a new connection to it is opened on each save
        /// rather than held open by this view model.
        /// </summary>
        private readonly IEndpoint wirelessRelayDevice;
        private readonly IAnalyticsService analyticsService;

        private AudioLink selectedAudioLink;
        
        /// <summary>
        /// Each source has an exclusive-mode flag and a left/right pair; the left fields are
        /// declared further down with an initial value of true, which the constructor overwrites.
        /// </summary>
        private bool bluetoothUseInExclusiveMode;
        private bool bluetoothStreamToRight;
        
        private bool microphoneUseInExclusiveMode;
        private bool microphoneStreamToRight;

        private bool audioUseInExclusiveMode;
        private bool audioStreamToRight;

        public AudioLinkConfigurationViewModel(
            IEndpoint wirelessRelayDevice, 
            WirelessRelayProcessorsInformation processorsInformation, 
            WirelessRelayStreamingInformation streamingInformation,
            IAnalyticsService analyticsService)
        {
            // Both snapshots are checked before any field is assigned, so a null argument leaves
            // nothing half-initialised.
            if (streamingInformation == null) throw new ArgumentNullException(nameof(streamingInformation));
            if (processorsInformation == null) throw new ArgumentNullException(nameof(processorsInformation));
            this.wirelessRelayDevice = wirelessRelayDevice ?? throw new ArgumentNullException(nameof(wirelessRelayDevice));
            this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));

            // Bilateral only when both processors report paired; one paired processor or none
            // gives false.
            if (processorsInformation.LeftProcessorPaired && processorsInformation.RightProcessorPaired)
                IsBilateralMode = true;
            else
                IsBilateralMode = false;

            // The exclusive-mode flag goes through its property and raises change notification,
            // but the side pair is written straight into the backing fields by ref. This skips the
            // one-side-required guard in the public setters, so an Undefined side loads as both
            // flags false.
            BluetoothUseInExclusiveMode = streamingInformation.HfpMixExt;
            SetProperties(streamingInformation.HfpSideConfiguration, ref bluetoothStreamToLeft, ref bluetoothStreamToRight);

            MicrophoneUseInExclusiveMode = streamingInformation.MicMixExt;
            SetProperties(streamingInformation.MicSideConfiguration, ref microphoneStreamToLeft, ref microphoneStreamToRight);

            AudioUseInExclusiveMode = streamingInformation.AnalogMixExt;
            SetProperties( streamingInformation.AnalogSideConfiguration, ref audioStreamToLeft, ref audioStreamToRight);

            Title = string.Format(Resource.AppResource.ConnectivityOptions_ConfigureAudioLink_title, Resource.CompanyResources.Company_Name_AudioLink);

            // Both commands are gated by commandsCanExecute; the async lambdas are not awaited by
            // Command, so this flag is what blocks a second run while one is in progress.
            SaveCommand = new Command(async () => await OnSaveAsync(), () => commandsCanExecute);
            CancelCommand = new Command(async () => await OnCancelAsync(), () => commandsCanExecute);

            analyticsService.TrackEvent("AudioLinkConfigurationPageOpened", null);
        }

        /// <summary>
        /// Starts true so the page is usable as soon as it opens; Save and Cancel clear it while
        /// they run.
        /// </summary>
        private bool commandsCanExecute = true;

        /// <summary>
        /// Sets the shared flag and asks each Command to re-evaluate CanExecute; changing the field
        /// alone would leave bound buttons showing the old enabled state.
        /// </summary>
        private void ChangeCommandsCanExecute(bool value)
        {
            commandsCanExecute = value;
            ((Command)SaveCommand).ChangeCanExecute();
            ((Command)CancelCommand).ChangeCanExecute();
        }

        public ICommand SaveCommand { get; }

        /// <summary>
        /// Builds a new snapshot, writes it, reports the outcome in a dialog, and pops the page
        /// only on success; commands stay disabled and IsBusy stays set for the whole sequence.
        /// </summary>
        private async Task OnSaveAsync()
        {
            ChangeCommandsCanExecute(false);
            IsBusy = true;

            // Snapshot taken from the public properties at the moment of saving. For example,
            // AudioStreamToLeft true and AudioStreamToRight false give AnalogSideConfiguration
            // Left.
            var newStreamingInformation = new WirelessRelayStreamingInformation
            {
                AnalogMixExt = AudioUseInExclusiveMode,
                AnalogSideConfiguration = ConvertToProcessorSide(AudioStreamToLeft, AudioStreamToRight),
                HfpMixExt = BluetoothUseInExclusiveMode,
                HfpSideConfiguration = ConvertToProcessorSide(BluetoothStreamToLeft, BluetoothStreamToRight),
                MicMixExt = MicrophoneUseInExclusiveMode,
                MicSideConfiguration = ConvertToProcessorSide(MicrophoneStreamToLeft, MicrophoneStreamToRight)
            };

            var device = wirelessRelayDevice;
            
            bool writeSuccessful = false;
            Exception exception = null;

            try
            {
                // A new relay connection is opened as Patient and disposed by the using block
                // whether the write returns or throws.
                using (var wirelessRelay = new WirelessRelay(App.Services))
                {
                    await wirelessRelay.Open(device, AuthDeviceType.Patient);
                    // A false return and a thrown exception both leave writeSuccessful false; only
                    // the exception case gets a specific message below.
                    writeSuccessful = await wirelessRelay.WriteData(newStreamingInformation);
                }
            }
            catch (Exception e)
            {
                // The exception is kept for the message mapping below instead of escaping the
                // command handler.
                exception = e;
            }

            if (!writeSuccessful)
            {
                if (exception != null)
                {
                    var errorMessage = exception.Message;
                    // Open failures map to localized text by error code; any code not listed keeps
                    // the exception's own Message.
                    if (exception is WirelessRelayOpenException wroe)
                    {
                        switch (wroe.ErrorCode)
                        {
                            case WirelessRelayOpenFailureErrorCode.FailedToAuthenticate:
                                errorMessage = Resource.AppResource.General_ConnectionFailed_Instruction_error;
                                break;
                            case WirelessRelayOpenFailureErrorCode.FailedToRetrieveDeviceInformation:
                                errorMessage = string.Format(Resource.AppResource.ConnectivityOptions_ConfigurationFailedAlreadyInUse_error, Resource.CompanyResources.Company_Name_AudioLink);
                                break;
                            case WirelessRelayOpenFailureErrorCode.FailedToCommunicate:
                                errorMessage = string.Format(Resource.AppResource.ConnectivityOptions_ConfigurationFailedRestart_error, Resource.CompanyResources.Company_Name_AudioLink);
                                break;
                            case WirelessRelayOpenFailureErrorCode.FailedToOpenUnderlyingConnection:
                                errorMessage = Resource.AppResource.General_ConnectionFailed_Instruction_error;
                                break;
                            case WirelessRelayOpenFailureErrorCode.FailedToRetrieveKey:
                                errorMessage = Resource.AppResource.General_ConnectInternet_error;
                                break;
                        }
                    }
                    // Request failures: WrongSystemState gets its own streaming-related message,
                    // and every other code falls back to the generic configure-failed text.
                    if (exception is WirelessRelayRequestException wrre)
                    {
                        switch (wrre.ErrorCode)
                        {
                            case Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.WirelessRelayErrorCode.WrongSystemState:
                                errorMessage = Resource.AppResource.ConnectivityOptions_ConfigurationFailedStreamingAudio_error;
                                break;
                            default:
                                errorMessage = Resource.AppResource.General_ConfigureFailed_error;
                                break;
                        }
                    }

                    // Any other exception type is shown with its raw Message.
                    await DisplayDialog.Invoke("error.png", Resource.CompanyResources.Company_Name_AudioLink, errorMessage, Resource.AppResource.General_OK_btn);
                }
                else
                    await DisplayDialog.Invoke("error.png", Resource.CompanyResources.Company_Name_AudioLink, Resource.AppResource.General_ConfigureFailed_error, Resource.AppResource.General_OK_btn);
            }
            else
            {
                await DisplayDialog.Invoke("success.png", Resource.CompanyResources.Company_Name_AudioLink, Resource.AppResource.ConnectivityOptions_AudioLinkSettingsSaved_txt, Resource.AppResource.General_OK_btn);
            }

            // Analytics and navigation happen only after the success dialog has been dismissed,
            // since that dialog is awaited first.
            if (writeSuccessful)
            {
                analyticsService.TrackEvent("AudioLinkSavingSuccessful", null);
                await PopView(new ViewTransitionArgs(false, true));
            }

            // Re-enabling also matters on failure, when the page stays open for another attempt.
            ChangeCommandsCanExecute(true);
            IsBusy = false;
        }

        public ICommand CancelCommand { get; }

        /// <summary>
        /// Asks for confirmation before leaving; nothing is written, so confirming discards the
        /// edits.
        /// </summary>
        private async Task OnCancelAsync()
        {
            ChangeCommandsCanExecute(false);
            // Only a true dialog result pops the page; otherwise the user stays with the edits
            // intact.
            var response = await DisplayDialog.Invoke("", Resource.AppResource.General_Cancel_title, Resource.AppResource.General_CancelLooseChanges_dialog, Resource.AppResource.General_No_btn, Resource.AppResource.General_Yes_txt);
            if (response)
            {
                await PopView(new ViewTransitionArgs(false, true));
            }
            ChangeCommandsCanExecute(true);
        }

        public AudioLink SelectedAudioLink
        {
            get => selectedAudioLink;
            set => SetObservableProperty(ref selectedAudioLink, value);
        }

        public bool BluetoothUseInExclusiveMode
        { 
            get => bluetoothUseInExclusiveMode; 
            set => SetObservableProperty(ref bluetoothUseInExclusiveMode, value); 
        }
        
        /// <summary>
        /// Left and right setters together keep at least one Bluetooth side selected.
        /// </summary>
        public bool BluetoothStreamToLeft
        {
            get => bluetoothStreamToLeft;
            set
            {
                // Refuses to clear the last selected side. For example, with left true and right
                // false, setting left false keeps left true and still raises PropertyChanged, so a
                // bound toggle that flipped off is redrawn as on.
                if (!bluetoothStreamToRight && !value)
                { 
                    bluetoothStreamToLeft = true;
                    OnPropertyChanged(nameof(BluetoothStreamToLeft));
                    return;
                }

                SetObservableProperty(ref bluetoothStreamToLeft, value);
            }
        }

        public bool BluetoothStreamToRight
        {
            get => bluetoothStreamToRight;
            set
            {
                // Mirror of the left guard: right cannot be cleared while left is already false.
                if (!bluetoothStreamToLeft && !value)
                { 
                    bluetoothStreamToRight = true;
                    OnPropertyChanged(nameof(BluetoothStreamToRight));
                    return;
                }

                SetObservableProperty(ref bluetoothStreamToRight, value);
            }
        }

        public bool MicrophoneUseInExclusiveMode
        {
            get => microphoneUseInExclusiveMode;
            set => SetObservableProperty(ref microphoneUseInExclusiveMode, value);
        }

        /// <summary>
        /// Same one-side-required rule as the Bluetooth pair, applied to the microphone flags.
        /// </summary>
        public bool MicrophoneStreamToLeft
        {
            get => microphoneStreamToLeft;
            set
            {
                if (!microphoneStreamToRight && !value)
                { 
                    microphoneStreamToLeft = true;
                    OnPropertyChanged(nameof(MicrophoneStreamToLeft));
                    return;
                }

                SetObservableProperty(ref microphoneStreamToLeft, value);
            }
        }

        public bool MicrophoneStreamToRight
        {
            get => microphoneStreamToRight;
            set
            {
                if (!microphoneStreamToLeft && !value)
                { 
                    microphoneStreamToRight = true;
                    OnPropertyChanged(nameof(MicrophoneStreamToRight));
                    return;
                }

                SetObservableProperty(ref microphoneStreamToRight, value);
            }
        }

        public bool AudioUseInExclusiveMode
        {
            get => audioUseInExclusiveMode;
            set => SetObservableProperty(ref audioUseInExclusiveMode, value);
        }

        /// <summary>
        /// Same one-side-required rule, applied to the analog audio flags.
        /// </summary>
        public bool AudioStreamToLeft
        {
            get => audioStreamToLeft;
            set
            {
                if (!audioStreamToRight && !value)
                { 
                    audioStreamToLeft = true;
                    OnPropertyChanged(nameof(AudioStreamToLeft));
                    return;
                }

                SetObservableProperty(ref audioStreamToLeft, value);
            }
        }

        public bool AudioStreamToRight
        {
            get => audioStreamToRight;
            set
            {
                if (!audioStreamToLeft && !value)
                { 
                    audioStreamToRight = true;
                    OnPropertyChanged(nameof(AudioStreamToRight));
                    return;
                }

                SetObservableProperty(ref audioStreamToRight, value);
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so these true values are replaced by
        /// SetProperties during construction.
        /// </summary>
        private bool bluetoothStreamToLeft = true;
        private bool microphoneStreamToLeft = true;
        private bool audioStreamToLeft = true;

        private bool isBilateralMode = true;

        public bool IsBilateralMode
        {
            get => isBilateralMode;
            set => SetObservableProperty(ref isBilateralMode, value);
        }

        /// <summary>
        /// Expands a ProcessorSide into left/right flags. Any value outside the four listed members
        /// throws ArgumentOutOfRangeException, which would surface from the constructor.
        /// </summary>
        private void SetProperties(ProcessorSide side,
            ref bool leftProperty,
            ref bool rightProperty)
        {
            switch (side)
            {
                case ProcessorSide.Both:
                    leftProperty = true;
                    rightProperty = true;
                    break;
                case ProcessorSide.Left:
                    leftProperty = true;
                    rightProperty = false;
                    break;
                case ProcessorSide.Right:
                    leftProperty = false;
                    rightProperty = true;
                    break;
                case ProcessorSide.Undefined:
                    leftProperty = false;
                    rightProperty = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reverse of SetProperties for the save path. Both flags set and neither set both give
        /// Both, so Undefined is never produced; (true,false) gives Left and (false,true) gives
        /// Right.
        /// </summary>
        private ProcessorSide ConvertToProcessorSide(
            bool useLeft,
            bool useRight)
        {
            if (!useLeft && !useRight)
                return ProcessorSide.Both;
            if (useLeft && useRight)
                return ProcessorSide.Both;
            return useLeft ? ProcessorSide.Left : ProcessorSide.Right;
        }
    }
}
