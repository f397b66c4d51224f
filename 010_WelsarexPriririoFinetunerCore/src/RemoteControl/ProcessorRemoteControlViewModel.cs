/*
 * Turns a processor's remote-control state into bindable properties and commands, and turns those
 * commands into remote-control commands sent to the device. Commands are made once, in the
 * constructor, through a RelayCommandExecutionManager. Most handlers disable the manager's
 * commands, send one or more commands through SendRemoteControlTask, then enable them again, so
 * only one exchange runs at a time. Device state comes back through the data exchange's
 * DataChanged event, which rereads the basic settings and sets the properties. The four volume and
 * sensitivity buttons also support press-and-hold: a hold past DefaultLongPressDelay repeats the
 * step until release, the end of the range, or a failed send. SetServices must be called before
 * commands can reach a device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Model;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl
{
    public class ProcessorRemoteControlViewModel : BaseModel, IProcessorRemoteControlViewModel
    {
        /// <summary>
        /// Default command manager, replaced by the constructor when the caller supplies one; every
        /// command below is created through whichever instance is kept, and the Disable/Enable
        /// calls act on that same instance.
        /// </summary>
        private readonly RelayCommandExecutionManager _externalCommandManager = new RelayCommandExecutionManager();
        private ObservableCollection<ProgramViewModel> _programs = new ObservableCollection<ProgramViewModel>();
        private ObservableCollection<ProcessorInputSelection> _inputs = new ObservableCollection<ProcessorInputSelection>();
        /// <summary>
        /// Delay in milliseconds used two ways: as the hold time a pressed button must reach before
        /// repeating starts, and as the pause between a program toggle and the RemoteNone that
        /// follows it.
        /// </summary>
        public const int DefaultLongPressDelay = 150;
        /// <summary>
        /// Captures the context of the constructing thread; this is null if that thread has none
        /// installed.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext;
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Fixed at construction and written as the "Side" attribute of every analytics event this
        /// instance tracks.
        /// </summary>
        private readonly ProcessorSide _side;
        /// <summary>
        /// This maps a program number from ChangeActiveProgramCommand to the command that selects it
        /// on the device.
        /// </summary>
        private static readonly IDictionary<int, RemoteControlCommand>
            VolumeAndSensitivityCommandMapper = new Dictionary<int, RemoteControlCommand>
            {
                {1, RemoteControlCommand.ToggleProgram1},
                {2, RemoteControlCommand.ToggleProgram2},
                {3, RemoteControlCommand.ToggleProgram3},
                {4, RemoteControlCommand.ToggleProgram4},
            };

        /// <summary>
        /// Indexed directly by ChangeActiveInputCommandAsync, so a selection missing from this
        /// table makes that lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<ProcessorInputSelection, RemoteControlCommand> InputsCommandMapper =
            new Dictionary<ProcessorInputSelection, RemoteControlCommand>
            {
                {ProcessorInputSelection.Input1, RemoteControlCommand.InputMic1},
                {ProcessorInputSelection.Input2, RemoteControlCommand.InputMic2},
                {ProcessorInputSelection.Input1Input2, RemoteControlCommand.InputMicBoth},
            };

        #region Getters/Setters

        /// <summary>
        /// Keys for the analytics event attributes built in TryGetEventKeyAndAttributes; each key
        /// is paired with the current property value turned into a string.
        /// </summary>
        private const string LogAreaName = "RemoteControl";
        private const string EventTypeKey = "Side";
        private const string CommandKey = "Command";
        private const string VolumeKey = "Volume";
        private const string SensitivityKey = "Sensitivity";
        private const string ProcessorInputSelectionKey = "Input";
        private const string ProgramKey = "Program";
        private const string MicMonitorOutputStateKey = "MicMonitorOutputState";

        /// <summary>
        /// The volume setting in the program chosen sent to the pocket device and the end value used in the hearing aid.
        /// </summary>
        public double Volume
        {
            get { return _volume; }
            set
            {
                // Exact comparison of doubles: PropertyChanged is raised only when the stored
                // value really differs, so rewriting the same value from a repeated device update
                // raises nothing.
                if (_volume == value)
                    return;
                _volume = value;
                OnPropertyChanged(nameof(Volume));
            }
        }

        /// <summary>
        /// The volume setting in the program chosen sent to the pocket device and the end value used in the hearing aid, scaled.
        /// </summary>
        public double VolumeScaled
        {
            get { return _volumeScaled; }
            set
            {
                if (_volumeScaled == value)
                    return;
                _volumeScaled = value;
                OnPropertyChanged(nameof(VolumeScaled));
            }
        }

        /// <summary>
        /// The internal integer value used for volume.
        /// </summary>
        public int VolumeRaw
        {
            get { return _volumeRaw; }
            set
            {
                if (_volumeRaw == value)
                    return;
                _volumeRaw = value;
                OnPropertyChanged(nameof(VolumeRaw));
            }
        }

        /// <summary>
        /// The internal integer value used for volume, scaled.
        /// </summary>
        public int VolumeScaledRaw
        {
            get { return _volumeScaledRaw; }
            set
            {
                if (_volumeScaledRaw == value)
                    return;
                _volumeScaledRaw = value;
                OnPropertyChanged(nameof(VolumeScaledRaw));
            }
        }

        /// <summary>
        /// The sensitivity setting in the program chosen sent to the pocket device and the end value used in the hearing aid.
        /// </summary>
        public double Sensitivity
        {
            get { return _sensitivity; }
            set
            {
                if (_sensitivity == value)
                    return;
                _sensitivity = value;
                OnPropertyChanged(nameof(Sensitivity));
            }
        }

        /// <summary>
        /// The sensitivity setting in the program chosen sent to the pocket device and the end value used in the hearing aid, scaled.
        /// </summary>
        public double SensitivityScaled
        {
            get { return _sensitivityScaled; }
            set
            {
                if (_sensitivityScaled == value)
                    return;
                _sensitivityScaled = value;
                OnPropertyChanged(nameof(SensitivityScaled));
            }
        }

        /// <summary>
        /// The internal integer value used for sensitivity.
        /// </summary>
        public int SensitivityRaw
        {
            get { return _sensitivityRaw; }
            set
            {
                if (_sensitivityRaw == value)
                    return;
                _sensitivityRaw = value;
                OnPropertyChanged(nameof(SensitivityRaw));
            }
        }

        /// <summary>
        /// The internal integer value used for sensitivity, scaled.
        /// </summary>
        public int SensitivityScaledRaw
        {
            get { return _sensitivityScaledRaw; }
            set
            {
                if (_sensitivityScaledRaw == value)
                    return;
                _sensitivityScaledRaw = value;
                OnPropertyChanged(nameof(SensitivityScaledRaw));
            }
        }

        /// <summary>
        /// The program chosen as an integer sent to the pocket device.
        /// </summary>
        public int Program
        {
            get { return _program; }
            set
            {
                if (_program == value)
                    return;
                _program = value;
                OnPropertyChanged(nameof(Program));
            }
        }

        /// <summary>
        /// The program name.
        /// </summary>
        public string ProgramName
        {
            get { return _programName; }
            set
            {
                // Compared without regard to case, so a new name that differs from the old one
                // only in letter case is not stored and raises no change.
                if (string.Equals(_programName, value, StringComparison.OrdinalIgnoreCase))
                    return;
                _programName = value;
                OnPropertyChanged(nameof(ProgramName));
            }
        }

        /// <summary>
        /// The selection of the input.
        /// </summary>
        public ProcessorInputSelection ProcessorInputSelection
        {
            get { return _processorInputSelection; }
            set
            {
                if (_processorInputSelection == value)
                    return;
                _processorInputSelection = value;
                OnPropertyChanged(nameof(ProcessorInputSelection));
            }
        }

        /// <summary>
        /// The state of the monitor output in the hearing aid. If true, the user will be able to hear the audio.
        /// </summary>
        public bool IsMonitorOutputEnabled
        {
            get { return _isMonitorOutputEnabled; }
            set
            {
                if (_isMonitorOutputEnabled == value)
                    return;
                _isMonitorOutputEnabled = value;
                OnPropertyChanged(nameof(IsMonitorOutputEnabled));
            }
        }

        /// <summary>
        /// The state of the audio streaming.
        /// </summary>
        public bool IsAudioStreamingEnabled
        {
            get { return _isAudioStreamingEnabled; }
            set
            {
                if (_isAudioStreamingEnabled == value)
                    return;
                _isAudioStreamingEnabled = value;
                OnPropertyChanged(nameof(IsAudioStreamingEnabled));
            }
        }

        /// <summary>
        /// The battery level of the connected device.
        /// </summary>
        public int BatteryLevel
        {
            get { return _batteryLevel; }
            set
            {
                if (_batteryLevel == value)
                    return;
                _batteryLevel = value;
                OnPropertyChanged(nameof(BatteryLevel));
            }
        }

        /// <summary>
        /// Gets and sets the connection state of the underlying service.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get { return _connectionState; }
            set
            {
                if (_connectionState == value)
                    return;
                SetField(ref _connectionState, value);
                OnPropertyChanged(nameof(ConnectionState));
            }
        }

        /// <summary>
        /// Gets the command to raise the volume by 1 step, up to the top of the range.
        /// </summary>
        public RelayCommand VolumeUpCommand
        {
            get { return _volumeUpCommand; }
            private set
            {
                if (Equals(_volumeUpCommand, value))
                    return;
                _volumeUpCommand = value;
                OnPropertyChanged(nameof(VolumeUpCommand));
            }
        }

        /// <summary>
        /// Gets the command which tracks the button pressed event of the volume up button.
        /// </summary>
        public RelayCommand VolumeUpPressedCommand
        {
            get { return _volumeUpPressedCommand; }
            private set
            {
                if (Equals(_volumeUpPressedCommand, value))
                    return;
                _volumeUpPressedCommand = value;
                OnPropertyChanged(nameof(VolumeUpPressedCommand));
            }
        }

        /// <summary>
        /// Gets the command which tracks the button released event of the volume up button.
        /// </summary>
        public RelayCommand VolumeUpReleasedCommand
        {
            get { return _volumeUpReleasedCommand; }
            private set
            {
                if (Equals(_volumeUpReleasedCommand, value))
                    return;
                _volumeUpReleasedCommand = value;
                OnPropertyChanged(nameof(VolumeUpReleasedCommand));
            }
        }

        /// <summary>
        /// Gets the command to lower the volume by 1 step, up to the bottom of the range.
        /// </summary>
        public RelayCommand VolumeDownCommand
        {
            get { return _volumeDownCommand; }
            private set
            {
                if (Equals(_volumeDownCommand, value))
                    return;
                _volumeDownCommand = value;
                OnPropertyChanged(nameof(VolumeDownCommand));
            }
        }

        /// <summary>
        /// Gets the command which tracks the button pressed event of the volume down button.
        /// </summary>
        public RelayCommand VolumeDownPressedCommand
        {
            get { return _volumeDownPressedCommand; }
            private set
            {
                if (Equals(_volumeDownPressedCommand, value))
                    return;
                _volumeDownPressedCommand = value;
                OnPropertyChanged(nameof(VolumeDownPressedCommand));
            }
        }

        /// <summary>
        /// Gets the command which tracks the button released event of the volume down button.
        /// </summary>
        public RelayCommand VolumeDownReleasedCommand
        {
            get { return _volumeDownReleasedCommand; }
            private set
            {
                if (Equals(_volumeDownReleasedCommand, value))
                    return;
                _volumeDownReleasedCommand = value;
                OnPropertyChanged(nameof(VolumeDownReleasedCommand));
            }
        }

        /// <summary>
        /// Gets the command to raise the sensitivity by 1 step, up to the top of the range.
        /// </summary>
        public RelayCommand SensitivityUpCommand
        {
            get { return _sensitivityUpCommand; }
            private set
            {
                if (Equals(_sensitivityUpCommand, value))
                    return;
                _sensitivityUpCommand = value;
                OnPropertyChanged(nameof(SensitivityUpCommand));
            }
        }

        /// <summary>
        /// Gets the command which tracks the button pressed event of the sensitivity up button.
        /// </summary>
        public RelayCommand SensitivityUpPressedCommand
        {
            get { return _sensitivityUpPressedCommand; }
            private set
            {
                if (Equals(_sensitivityUpPressedCommand, value))
                    return;
                _sensitivityUpPressedCommand = value;
                OnPropertyChanged(nameof(SensitivityUpPressedCommand));
            }
        }

        /// <summary>
        /// Gets the command which tracks the button released event of the sensitivity up button.
        /// </summary>
        public RelayCommand SensitivityUpReleasedCommand
        {
            get { return _sensitivityUpReleasedCommand; }
            private set
            {
                if (Equals(_sensitivityUpReleasedCommand, value))
                    return;
                _sensitivityUpReleasedCommand = value;
                OnPropertyChanged(nameof(SensitivityUpReleasedCommand));
            }
        }

        /// <summary>
        /// Gets the command to lower the sensitivity by 1 step, up to the bottom of the range.
        /// </summary>
        public RelayCommand SensitivityDownCommand
        {
            get { return _sensitivityDownCommand; }
            private set
            {
                if (Equals(_sensitivityDownCommand, value))
                    return;
                _sensitivityDownCommand = value;
                OnPropertyChanged(nameof(SensitivityDownCommand));
            }
        }

        /// <summary>
        /// Gets the command which tracks the button pressed event of the sensitivity down button.
        /// </summary>
        public RelayCommand SensitivityDownPressedCommand
        {
            get { return _sensitivityDownPressedCommand; }
            private set
            {
                if (Equals(_sensitivityDownPressedCommand, value))
                    return;
                _sensitivityDownPressedCommand = value;
                OnPropertyChanged(nameof(SensitivityDownPressedCommand));
            }
        }

        /// <summary>
        /// Gets the command which tracks the button released event of the sensitivity down button.
        /// </summary>
        public RelayCommand SensitivityDownReleasedCommand
        {
            get { return _sensitivityDownReleasedCommand; }
            private set
            {
                if (Equals(_sensitivityDownReleasedCommand, value))
                    return;
                _sensitivityDownReleasedCommand = value;
                OnPropertyChanged(nameof(SensitivityDownReleasedCommand));
            }
        }

        /// <summary>
        /// Gets the command which changes the active program.
        /// </summary>
        public RelayCommand<int> ChangeActiveProgramCommand
        {
            get { return _changeActiveProgramCommand; }
            private set
            {
                if (Equals(_changeActiveProgramCommand, value))
                    return;
                _changeActiveProgramCommand = value;
                OnPropertyChanged(nameof(ChangeActiveProgramCommand));
            }
        }

        /// <summary>
        /// Gets the command which changes the active input.
        /// </summary>
        public RelayCommand<ProcessorInputSelection> ChangeActiveProcessorInputSelectionCommand
        {
            get { return _changeActiveProcessorInputSelectionCommand; }
            private set
            {
                if (Equals(_changeActiveProcessorInputSelectionCommand, value))
                    return;
                _changeActiveProcessorInputSelectionCommand = value;
                OnPropertyChanged(nameof(ChangeActiveProcessorInputSelectionCommand));
            }
        }

        /// <summary>
        /// Gets the command which sets all levels to the default values.
        /// </summary>
        public RelayCommand SetToDefaultValuesCommand
        {
            get { return _setToDefaultValuesCommand; }
            private set
            {
                if (Equals(_setToDefaultValuesCommand, value))
                    return;
                _setToDefaultValuesCommand = value;
                OnPropertyChanged(nameof(SetToDefaultValuesCommand));
            }
        }

        /// <summary>
        /// Gets the command which sets changes the state of the monitor output.
        /// </summary>
        public RelayCommand<bool> ChangeMonitorOutputStateCommand
        {
            get { return _changeMonitorOutputStateCommand; }
            private set
            {
                if (Equals(_changeMonitorOutputStateCommand, value))
                    return;
                _changeMonitorOutputStateCommand = value;
                OnPropertyChanged(nameof(ChangeMonitorOutputStateCommand));
            }
        }

        /// <summary>
        /// Gets the command which sets changes the streaming state.
        /// </summary>
        public RelayCommand<bool> SetStreamingStateCommand
        {
            get { return _setStreamingStateCommand; }
            private set
            {
                if (Equals(_setStreamingStateCommand, value))
                    return;
                _setStreamingStateCommand = value;
                OnPropertyChanged(nameof(SetStreamingStateCommand));
            }
        }

        /// <summary>
        /// True if the volume control should be enabled.
        /// </summary>
        public bool IsVolumeControlEnabled
        {
            get { return _isVolumeControlEnabled; }
            set
            {
                if (_isVolumeControlEnabled == value)
                    return;
                _isVolumeControlEnabled = value;
                OnPropertyChanged(nameof(IsVolumeControlEnabled));
            }
        }

        /// <summary>
        /// True if the sensitivity control should be enabled.
        /// </summary>
        public bool IsSensitivityControlEnabled
        {
            get { return _isSensitivityControlEnabled; }
            set
            {
                if (_isSensitivityControlEnabled == value)
                    return;
                _isSensitivityControlEnabled = value;
                OnPropertyChanged(nameof(IsSensitivityControlEnabled));
            }
        }

        /// <summary>
        /// True if the resetToDefault control should be enabled.
        /// </summary>
        public bool IsResetToDefaultsControlEnabled
        {
            get { return _isResetToDefaultsControlEnabled; }
            set
            {
                if (_isResetToDefaultsControlEnabled == value)
                    return;
                _isResetToDefaultsControlEnabled = value;
                OnPropertyChanged(nameof(IsResetToDefaultsControlEnabled));
            }
        }

        /// <summary>
        /// True if the input selection control should be enabled.
        /// </summary>
        public bool IsInputSelectionControlEnabled
        {
            get { return _isInputSelectionControlEnabled; }
            set
            {
                if (_isInputSelectionControlEnabled == value)
                    return;
                _isInputSelectionControlEnabled = value;
                OnPropertyChanged(nameof(IsInputSelectionControlEnabled));
            }
        }

        /// <summary>
        /// The list of the configured programs.
        /// </summary>
        public ObservableCollection<ProgramViewModel> Programs
        {
            get { return _programs; }
            private set
            {
                if (Equals(_programs, value))
                    return;
                _programs = value;
                OnPropertyChanged(nameof(Programs));
            }
        }

        /// <summary>
        /// The list of the available inputs.
        /// </summary>
        public ObservableCollection<ProcessorInputSelection> Inputs
        {
            get { return _inputs; }
            private set
            {
                if (Equals(_inputs, value))
                    return;
                _inputs = value;
                OnPropertyChanged(nameof(Inputs));
            }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Both services stay null until SetServices is called; while the command creator is null,
        /// every send returns false without contacting a device.
        /// </summary>
        private IDataExchange _dataExchange;
        private IDeviceCommandCreator _deviceCommandCreator;
        private double _volume;
        private double _volumeScaled;
        private int _volumeRaw;
        private int _volumeScaledRaw;
        private double _sensitivity;
        private double _sensitivityScaled;
        private int _sensitivityRaw;
        private int _sensitivityScaledRaw;
        private int _program;
        private string _programName;
        private ProcessorInputSelection _processorInputSelection;
        private bool _isMonitorOutputEnabled;
        private bool _isAudioStreamingEnabled;
        private int _batteryLevel;
        private ConnectionState _connectionState;
        private RelayCommand _volumeUpCommand;
        private RelayCommand _volumeUpPressedCommand;
        private RelayCommand _volumeUpReleasedCommand;
        private RelayCommand _volumeDownCommand;
        private RelayCommand _volumeDownPressedCommand;
        private RelayCommand _volumeDownReleasedCommand;
        private RelayCommand _sensitivityUpCommand;
        private RelayCommand _sensitivityUpPressedCommand;
        private RelayCommand _sensitivityUpReleasedCommand;
        private RelayCommand _sensitivityDownCommand;
        private RelayCommand _sensitivityDownPressedCommand;
        private RelayCommand _sensitivityDownReleasedCommand;
        private RelayCommand<int> _changeActiveProgramCommand;
        private RelayCommand<ProcessorInputSelection> _changeActiveProcessorInputSelectionCommand;
        private RelayCommand _setToDefaultValuesCommand;
        private RelayCommand<bool> _changeMonitorOutputStateCommand;
        private RelayCommand<bool> _setStreamingStateCommand;
        private bool _isVolumeControlEnabled;
        private bool _isSensitivityControlEnabled;
        private bool _isResetToDefaultsControlEnabled;
        private bool _isInputSelectionControlEnabled;
        /// <summary>
        /// True from the moment a button is pressed until it is released, the range end is reached,
        /// or a send fails; the hold loops poll this flag to know when to stop.
        /// </summary>
        private bool _isVolumeUpCommandEnabled;
        private bool _isVolumeDownCommandEnabled;
        private bool _isSensitivityUpCommandEnabled;
        private bool _isSensitivityDownCommandEnabled;
        /// <summary>
        /// Set once a press has lasted past DefaultLongPressDelay and cleared only by the next
        /// press. While it is true, the matching single-step command does nothing, so the click
        /// that ends a hold adds no extra step.
        /// </summary>
        private bool _longPressOnVolumeUpCommandActive;
        private bool _longPressOnVolumeDownCommandActive;
        private bool _longPressOnSensitivityUpCommandActive;
        private bool _longPressOnSensitivityDownCommandActive;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public ProcessorRemoteControlViewModel(ProcessorSide side, IAnalyticsService analyticsService, RelayCommandExecutionManager externalCommandManager = null)
        {
            _side = side;
            _analyticsService = analyticsService;
            // The replacement has to happen before CreateCommands below; otherwise the commands
            // would be registered with the default manager and not with the caller's.
            if (externalCommandManager != null)
            {
                _externalCommandManager = externalCommandManager;
            }
            _synchronizationContext = SynchronizationContext.Current;
            CreateCommands();
        }

        /// <summary>
        /// Resets the model into uninitialized state.
        /// </summary>
        public void ResetModel()
        {
            // Each setter raises a change only if the value actually changes. ProgramName,
            // Programs and Inputs keep their current contents.
            Volume = 0;
            VolumeRaw = 0;
            VolumeScaled = 0;
            VolumeScaledRaw = 0;
            Sensitivity = 0;
            SensitivityRaw = 0;
            SensitivityScaled = 0;
            SensitivityScaledRaw = 0;
            Program = 0;
            ProcessorInputSelection = default(ProcessorInputSelection);
            IsMonitorOutputEnabled = false;
            IsAudioStreamingEnabled = false;
            // -1 is outside the values the data handler writes (0, 31 or 32), so it marks a
            // battery level not read yet.
            BatteryLevel = -1;
            ConnectionState = default(ConnectionState);
        }

        /// <summary>
        /// Enables the commands.
        /// </summary>
        public void EnableCommands()
        {
            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Disables the commands.
        /// </summary>
        public void DisableCommands()
        {
            _externalCommandManager.DisableCommands();
        }

        /// <summary>
        /// Sets the services to handle the remote control commands.
        /// </summary>
        public void SetServices(IDataExchange dataExchange = null, IDeviceCommandCreator deviceCommandCreator = null)
        {
            // Both arguments are optional. Passing null for the command creator makes later sends
            // return false, and passing null for the exchange stores null and attaches no handler.
            _dataExchange = dataExchange;
            if (dataExchange != null)
            {
                // Detaching first means calling SetServices again with the same exchange leaves
                // one handler, not two, so each device update is processed only once.
                _dataExchange.DataChanged -= DataExchangeOnDataChanged;
                _dataExchange.DataChanged += DataExchangeOnDataChanged;
            }
            _deviceCommandCreator = deviceCommandCreator;
        }

        /// <summary>
        /// Sends the remote control command.
        /// </summary>
        /// <param name="remoteControlCommand">The command to send.</param>
        public async Task<bool> SendRemoteControlTask(RemoteControlCommand remoteControlCommand, bool updateState = true)
        {
            // updateState fills RequestForAsic and also controls whether an analytics event is
            // tracked after the send.
            var command = new RemoteControlCommandBase
            {
                RemoteControlCommand = remoteControlCommand,
                RequestForAsic = updateState
            };
            // Null-conditional chain: with no command creator, or no command created, executeTask
            // is null and the method returns false without throwing.
            var executeTask = _deviceCommandCreator?.CreateCommand<IProcessorRemoteControlCommand>()?.ExecuteAsync(command);
            if (executeTask == null)
                return false;
            try
            {
                await executeTask;
                try
                {
                    // The event is built only after the device command has finished. Its
                    // attributes come from the properties as they stand at that moment, which hold
                    // the values from the last device data update.
                    if (updateState && _analyticsService != null)
                    {
                        string eventKey;
                        Dictionary<string, string> attributes;
                        // Commands with no entry in the analytics switch send normally and simply
                        // track no event.
                        if (TryGetEventKeyAndAttributes(remoteControlCommand, _side, out eventKey, out attributes))
                        {
                            _analyticsService?.TrackEvent(eventKey, attributes);
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Reached even when building or tracking the analytics event throws, because the
                // empty catch above swallows that error; analytics failures never turn a
                // successful send into false.
                return true;
            }
            catch (Exception ex)
            {
                // A failed device command is logged with only its message, at Info level, and
                // reported to callers as false; the hold loops stop repeating on that result.
                PortableLogger.Instance.Info(GetType().Name, ex.Message);
            }
            return false;
        }

        #region Helpers

        /// <summary>
        /// Maps a sent command to an analytics event name and attributes, returning false when the
        /// command is not tracked. Every branch that sets a key, including the ones ending in
        /// break, ends up returning true.
        /// </summary>
        private bool TryGetEventKeyAndAttributes(RemoteControlCommand remoteControlCommand, ProcessorSide side, out string eventKey, out Dictionary<string, string> attributes)
        {
            // Defaults for the untracked case, so callers get an empty key and null attributes
            // when false is returned.
            eventKey = string.Empty;
            attributes = null;
            switch (remoteControlCommand)
            {
                // Volume up and down record the Volume property, the value divided by 6, not the
                // raw step.
                case RemoteControlCommand.RemoteVolumeProgramUpPress:
                    eventKey = RemoteControlEventKeys.VolumeUpKey;
                    attributes = new Dictionary<string, string>
                    {
                        {EventTypeKey, $"{side}"},
                        {VolumeKey, $"{Volume}"}
                    };
                    return true;
                case RemoteControlCommand.RemoteVolumeProgramDownPress:
                    eventKey = RemoteControlEventKeys.VolumeDownKey;
                    attributes = new Dictionary<string, string>
                    {
                        {EventTypeKey, $"{side}"},
                        {VolumeKey, $"{Volume}"}
                    };
                    return true;
                // The right and left presses are the commands the sensitivity handlers send, so
                // they are recorded as sensitivity up and down with the current Sensitivity.
                case RemoteControlCommand.RemoteVolumeProgramRightPress:
                    eventKey = RemoteControlEventKeys.SensitivityUpKey;
                    attributes = new Dictionary<string, string>
                    {
                        {EventTypeKey, $"{side}"},
                        {SensitivityKey, $"{Sensitivity}"}
                    };
                    return true;
                case RemoteControlCommand.RemoteVolumeProgramLeftPress:
                    eventKey = RemoteControlEventKeys.SensitivityDownKey;
                    attributes = new Dictionary<string, string>
                    {
                        {EventTypeKey, $"{side}"},
                        {SensitivityKey, $"{Sensitivity}"}
                    };
                    return true;
                // No handler in this class sends this command; it is tracked when a caller sends
                // it through the public SendRemoteControlTask.
                case RemoteControlCommand.RemoteVolumeProgramBothHigh:
                    eventKey = RemoteControlEventKeys.VolumeSensitivityUpKey;
                    attributes = new Dictionary<string, string>
                        {
                            {EventTypeKey, $"{side}"},
                            {VolumeKey, $"{Volume}"},
                            {SensitivityKey, $"{Sensitivity}"}
                        };
                    return true;
                // All three input commands share one event, told apart only by the
                // ProcessorInputSelection attribute as it stands after the send.
                case RemoteControlCommand.InputMic1:
                case RemoteControlCommand.InputMic2:
                case RemoteControlCommand.InputMicBoth:
                    eventKey = RemoteControlEventKeys.ProcessorInputSelectionKey;
                    attributes = new Dictionary<string, string>
                        {
                            {EventTypeKey, $"{side}"},
                            {ProcessorInputSelectionKey, $"{ProcessorInputSelection}"}
                        };
                    return true;
                // Records IsMonitorOutputEnabled as held when the event is built. Whether that is
                // the state before or after the change depends on whether a device update has
                // arrived by then.
                case RemoteControlCommand.SetMonitorOutput:
                    eventKey = RemoteControlEventKeys.MonitorOutputSelectedKey;
                    attributes = new Dictionary<string, string>
                    {
                        {EventTypeKey, $"{side}"},
                        {MicMonitorOutputStateKey, $"{IsMonitorOutputEnabled}"}
                    };
                    break;
                case RemoteControlCommand.OtaModeOn:
                    eventKey = RemoteControlEventKeys.OtaModeOnKey;
                    attributes = new Dictionary<string, string>
                    {
                        {EventTypeKey, $"{side}"},
                    };
                    break;
                case RemoteControlCommand.OtaModeOff:
                    eventKey = RemoteControlEventKeys.OtaModeOffKey;
                    attributes = new Dictionary<string, string>
                    {
                        {EventTypeKey, $"{side}"},
                    };
                    break;
                // RemoteNone is tracked as a program selection because
                // ChangeActiveProgramCommandAsync sends it after each program toggle. In
                // ChangeActiveMonitorOutputState it is sent with updateState false, so that use
                // tracks nothing.
                case RemoteControlCommand.RemoteNone:
                    eventKey = RemoteControlEventKeys.ProgramSelectedKey;
                    attributes = new Dictionary<string, string>
                    {
                        {EventTypeKey, $"{side}"},
                        {ProgramKey, $"{Program}"}
                    };
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Async void event handler. It reacts only to changes of the basic settings, rereads them
        /// from the exchange and copies every field into the bindable properties. Read errors are
        /// logged here and never reach the event source.
        /// </summary>
        private async void DataExchangeOnDataChanged(object sender, DataChangedEventArgs e)
        {
            // Updates of other data types are ignored; only a change of IProcessorBasicSettings
            // triggers a read.
            if (e.DataType != typeof (IProcessorBasicSettings))
                return;
            // A fresh instance on each event, so values from an earlier read can never leak into
            // this update.
            var result = new ProcessorBasicSettings();
            var ret = false;
            try
            {
                // ReadData fills the instance passed in and reports success. If it throws, ret
                // stays false and the properties below keep their old values.
                ret = await _dataExchange.ReadData(result);
            }
            catch (Exception exception)
            {
                PortableLogger.Instance.Error(GetType().Name,
                    exception.Message + Environment.NewLine + exception.StackTrace);
            }

            if (!ret)
                return;
            // The device step is divided by 6 for the displayed value; for example, raw 18 gives
            // 3.0 and the top raw step 30 gives 5.0. The raw step is kept separately because the
            // range checks compare raw values.
            Volume = (double) result.Volume/6;
            VolumeScaled = (double) result.VolumeScaled/6;
            // VolumeRaw and SensitivityRaw are the values the single-step and hold handlers
            // compare against the 0 and 30 range ends. Within this class only this handler and
            // ResetModel set them, so the hold loops see the range end only after a device update.
            VolumeRaw = result.Volume;
            Sensitivity = (double) result.Sensitivity/6;
            SensitivityScaled = (double) result.SensitivityScaled/6;
            SensitivityRaw = result.Sensitivity;

            // Program must be set before the lookup below, because IsSelectedProgram compares each
            // entry's Number with this property.
            Program = result.Program;
            var program = Programs.FirstOrDefault(IsSelectedProgram);
            // The name becomes empty when Programs is empty or no entry has the reported number.
            ProgramName = program == null ? string.Empty : program.Name;
            ProcessorInputSelection = result.ProcessorInputSelection;
            // Flags are checked in order: low wins over empty, so if both are set the level is 31.
            // Only when neither is set does it become 32.
            if (result.BatteryLow)
                BatteryLevel = 31;
            else if (result.BatteryEmpty)
                BatteryLevel = 0;
            else
                BatteryLevel = 32;
            IsAudioStreamingEnabled = result.IsAudioStreamingEnabled;
            IsMonitorOutputEnabled = result.IsMonitorOutputEnabled;
        }

        #endregion

        #region Commands

        #region Implementation

        /// <summary>
        /// Disables the manager's commands for the whole send, so no other button can start a
        /// command until the reset send has finished.
        /// </summary>
        private async Task ResetToDefaultsCommand()
        {
            _externalCommandManager.DisableCommands();

            await SendRemoteControlTask(RemoteControlCommand.RemoteSetToDefault);

            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// VolumeUp command implementation.
        /// </summary>
        private async Task VolumeUpCommandAsync()
        {
            // Reads the raw step last reported by the device; at 30 the tap is ignored, and for
            // example 29 still sends one step.
            var value = VolumeRaw;
            // During a hold, or when the tap is the release that ends one, this returns without
            // sending, so a hold never gets an extra step from its final click.
            if (_longPressOnVolumeUpCommandActive ||
                IsVolumeOrSensitivityAtEndOfTheRange(value, Direction.Increase))
                return;
            // Commands stay disabled until the awaited send completes, whether it succeeds or
            // fails, because SendRemoteControlTask catches the device exception and returns false.
            _externalCommandManager.DisableCommands();

            await SendRemoteControlTask(RemoteControlCommand.RemoteVolumeProgramUpPress);

            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// VolumeDown command implementation.
        /// </summary>
        private async Task VolumeDownCommandAsync()
        {
            var value = VolumeRaw;
            if (_longPressOnVolumeDownCommandActive ||
                IsVolumeOrSensitivityAtEndOfTheRange(value, Direction.Decrease))
                return;
            _externalCommandManager.DisableCommands();

            await SendRemoteControlTask(RemoteControlCommand.RemoteVolumeProgramDownPress);

            _externalCommandManager.EnableCommands();
        }

        /// <summary>
		/// SensitivityUp command implementation.
		/// </summary>
		private async Task SensitivityUpCommandAsync()
        {
            var value = SensitivityRaw;
            if (_longPressOnSensitivityUpCommandActive ||
                IsVolumeOrSensitivityAtEndOfTheRange(value, Direction.Increase))
                return;
            _externalCommandManager.DisableCommands();

            await SendRemoteControlTask(RemoteControlCommand.RemoteVolumeProgramRightPress);

            _externalCommandManager.EnableCommands();
        }

		/// <summary>
		/// SensitivityDown command implementation.
		/// </summary>
		private async Task SensitivityDownCommandAsync()
        {
            var value = SensitivityRaw;
            if (_longPressOnSensitivityDownCommandActive ||
                IsVolumeOrSensitivityAtEndOfTheRange(value, Direction.Decrease))
                return;
            _externalCommandManager.DisableCommands();

            await SendRemoteControlTask(RemoteControlCommand.RemoteVolumeProgramLeftPress);

            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// ChangeActiveProgram command implementation.
        /// </summary>
        /// <param name="program">The program to activate.</param>
        private async Task ChangeActiveProgramCommandAsync(int program)
        {
            // Program changes are sent as a toggle followed by RemoteNone, with commands disabled
            // across both sends and the pause between them.
            _externalCommandManager.DisableCommands();
            
            // Only program numbers 1 to 4 are in the table; any other number throws
            // KeyNotFoundException from the indexer before anything is sent.
            await SendRemoteControlTask(VolumeAndSensitivityCommandMapper[program]);
            // A fixed pause of DefaultLongPressDelay (150 ms) separates the toggle from the
            // RemoteNone that follows it.
            await Task.Delay(DefaultLongPressDelay);
            // Sent with updateState true, so it triggers the program-selected analytics event
            // carrying the current Program.
            await SendRemoteControlTask(RemoteControlCommand.RemoteNone);


            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// ChangeActiveInput command implementation.
        /// </summary>
        /// <param name="processorInputSelection">The Selection to activate.</param>
        private async Task ChangeActiveInputCommandAsync(ProcessorInputSelection processorInputSelection)
        {
            _externalCommandManager.DisableCommands();

            // Input1, Input2 and Input1Input2 each map to one mic command; a selection not in
            // InputsCommandMapper throws KeyNotFoundException.
            await SendRemoteControlTask(InputsCommandMapper[processorInputSelection]);

            _externalCommandManager.EnableCommands();
        }


        /// <summary>
        /// ChangeActiveMonitorOutputState command implementation.
        /// </summary>
        /// <param name="activateMonitorOutput">If true activates the monitor output, deactivates otherwise.</param>
        private async Task ChangeActiveMonitorOutputState(bool activateMonitorOutput)
        {
            _externalCommandManager.DisableCommands();

            // Nothing is sent when the requested state already matches the last reported state;
            // for example, requesting true while IsMonitorOutputEnabled is true only toggles the
            // commands off and on.
            if (IsMonitorOutputEnabled != activateMonitorOutput)
            {
                // A RemoteNone goes first with updateState false, so it tracks no analytics event
                // and carries RequestForAsic false; the SetMonitorOutput that follows is tracked.
                await SendRemoteControlTask(RemoteControlCommand.RemoteNone, false);
                await SendRemoteControlTask(RemoteControlCommand.SetMonitorOutput);
            }

            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// SetStreaingState command implementation.
        /// </summary>
        /// <param name="activate">If true activates the streaming, deactivates otherwise.</param>
        private async Task SetStreamingState(bool activate)
        {
            _externalCommandManager.DisableCommands();

            // The requested state is not compared with IsAudioStreamingEnabled; start or stop is
            // sent on every call.
            if (activate)
                await SendRemoteControlTask(RemoteControlCommand.RemoteAudioStreamStart);
            else
                await SendRemoteControlTask(RemoteControlCommand.RemoteAudioStreamStop);

            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Creates each bindable command through the chosen manager. The tap, pressed and released
        /// commands of each button are separate: the view raises pressed on press-down, the tap on
        /// click and released on release, and the handlers coordinate through the per-button flags.
        /// </summary>
        private void CreateCommands()
        {
            // Each async lambda is handed to the manager; how and when the returned task is
            // awaited is decided by the manager's CreateCommand.
            VolumeUpCommand = _externalCommandManager.CreateCommand(async () => await VolumeUpCommandAsync());
            VolumeUpPressedCommand = _externalCommandManager.CreateCommand(async () => await VolumeUpPressedCommandAsync());
            VolumeUpReleasedCommand = _externalCommandManager.CreateCommand(() => VolumeUpArrowReleased());

            VolumeDownCommand = _externalCommandManager.CreateCommand(async () => await VolumeDownCommandAsync());
            VolumeDownPressedCommand = _externalCommandManager.CreateCommand(async () => await VolumeDownPressedCommandAsync());
            VolumeDownReleasedCommand = _externalCommandManager.CreateCommand(() => VolumeDownArrowReleased());

            SensitivityUpCommand = _externalCommandManager.CreateCommand(async () => await SensitivityUpCommandAsync());
            SensitivityUpPressedCommand = _externalCommandManager.CreateCommand(async () => await SensitivityUpPressedCommandAsync());
            SensitivityUpReleasedCommand = _externalCommandManager.CreateCommand(() => SensitivityUpArrowReleased());

            SensitivityDownCommand = _externalCommandManager.CreateCommand(async () => await SensitivityDownCommandAsync());
            SensitivityDownPressedCommand = _externalCommandManager.CreateCommand(async () => await SensitivityDownPressedCommandAsync());
            SensitivityDownReleasedCommand = _externalCommandManager.CreateCommand(() => SensitivityDownArrowReleased());

            // The parameter types fix what the view must bind: an int program number, a
            // ProcessorInputSelection value and a bool for the monitor and streaming states.
            ChangeActiveProgramCommand = _externalCommandManager.CreateCommand<int>(async program => await ChangeActiveProgramCommandAsync(program));
            ChangeActiveProcessorInputSelectionCommand = _externalCommandManager.CreateCommand<ProcessorInputSelection>(async processorInputSelection => await ChangeActiveInputCommandAsync(processorInputSelection));
            SetToDefaultValuesCommand = _externalCommandManager.CreateCommand(async () => await ResetToDefaultsCommand());
            ChangeMonitorOutputStateCommand =
                _externalCommandManager.CreateCommand<bool>(async activate => await ChangeActiveMonitorOutputState(activate));
            SetStreamingStateCommand =
                _externalCommandManager.CreateCommand<bool>(async activate => await SetStreamingState(activate));
        }

        

        /// <summary>
        /// Predicate for the ProgramName lookup; it matches on number only, so when several entries
        /// share a number the first one is used.
        /// </summary>
        private bool IsSelectedProgram(ProgramViewModel programTaskModel)
        {
            return programTaskModel.Number == Program;
        }

        /// <summary>
        /// Starts a possible hold on the volume up button. It waits DefaultLongPressDelay and, if
        /// the button is still down, sends repeated up presses until release, range end or a failed
        /// send.
        /// </summary>
        private async Task VolumeUpPressedCommandAsync()
        {
            // Leaves only this button's tap and release commands usable, so the release can still
            // arrive and end the hold while every other control is disabled.
            _externalCommandManager.DisableAllCommandsExceptSelected(new[] { VolumeUpCommand, VolumeUpReleasedCommand });
            // Cleared by VolumeUpArrowReleased; the checks after the delay and at the top of each
            // loop pass poll it.
            _isVolumeUpCommandEnabled = true;
            // Cleared at every press, so a plain tap after a completed hold is not blocked by the
            // flag left from the earlier hold.
            _longPressOnVolumeUpCommandActive = false;
            await Task.Delay(DefaultLongPressDelay);
            // A release within 150 ms clears the flag, so this returns and the tap handler sends
            // the single step; the release handler has already enabled the commands again.
            if (!_isVolumeUpCommandEnabled)
                return;
            // Set before the loop, so the click that follows the release finds the hold active and
            // sends nothing.
            _longPressOnVolumeUpCommandActive = true;
            // Each pass awaits one send before the next, so the repeat rate follows how fast the
            // device completes commands, not a timer.
            while (_isVolumeUpCommandEnabled)
            {
                // Checks the last reported raw value before every send; because VolumeRaw changes
                // only on a device update, several steps may be sent before 30 is seen.
                if (IsVolumeOrSensitivityAtEndOfTheRange(VolumeRaw, Direction.Increase))
                {
                    _isVolumeUpCommandEnabled = false;
                    return;
                }

                // A false result covers a missing command creator, a missing command and a device
                // exception; each ends the hold.
                if (!await SendRemoteControlTask(RemoteControlCommand.RemoteVolumeProgramUpPress))
                {
                    _isVolumeUpCommandEnabled = false;
                    break;
                }
            }
            // Reached only after a failed send or after the loop ends on release. The range-end
            // exit above returns before this line, and the release handler enables the commands
            // again in that case.
            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Same hold pattern as volume up, but stepping down and stopping when the raw volume
        /// reaches 0.
        /// </summary>
        private async Task VolumeDownPressedCommandAsync()
        {
            _externalCommandManager.DisableAllCommandsExceptSelected(new[] { VolumeDownCommand, VolumeDownReleasedCommand });
            _isVolumeDownCommandEnabled = true;
            _longPressOnVolumeDownCommandActive = false;
            await Task.Delay(DefaultLongPressDelay);
            if (!_isVolumeDownCommandEnabled)
                return;
            _longPressOnVolumeDownCommandActive = true;
            while (_isVolumeDownCommandEnabled)
            {
                if (IsVolumeOrSensitivityAtEndOfTheRange(VolumeRaw, Direction.Decrease))
                {
                    _isVolumeDownCommandEnabled = false;
                    return;
                }

                if (!await SendRemoteControlTask(RemoteControlCommand.RemoteVolumeProgramDownPress))
                {
                    _isVolumeDownCommandEnabled = false;
                    break;
                }
            }
            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Same hold pattern as volume up, applied to SensitivityRaw and sending the right press
        /// for each step.
        /// </summary>
        private async Task SensitivityUpPressedCommandAsync()
        {
            _externalCommandManager.DisableAllCommandsExceptSelected(new[] { SensitivityUpCommand, SensitivityUpReleasedCommand });
            _isSensitivityUpCommandEnabled = true;
            _longPressOnSensitivityUpCommandActive = false;
            await Task.Delay(DefaultLongPressDelay);
            if (!_isSensitivityUpCommandEnabled)
                return;
            _longPressOnSensitivityUpCommandActive = true;
            while (_isSensitivityUpCommandEnabled)
            {
                if (IsVolumeOrSensitivityAtEndOfTheRange(SensitivityRaw, Direction.Increase))
                {
                    _isSensitivityUpCommandEnabled = false;
                    return;
                }

                if (!await SendRemoteControlTask(RemoteControlCommand.RemoteVolumeProgramRightPress))
                {
                    _isSensitivityUpCommandEnabled = false;
                    break;
                }
            }
            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Same hold pattern applied to SensitivityRaw, sending the left press and stopping when
        /// the raw sensitivity reaches 0.
        /// </summary>
        private async Task SensitivityDownPressedCommandAsync()
        {
            _externalCommandManager.DisableAllCommandsExceptSelected(new[] { SensitivityDownCommand, SensitivityDownReleasedCommand });
            _isSensitivityDownCommandEnabled = true;
            _longPressOnSensitivityDownCommandActive = false;
            await Task.Delay(DefaultLongPressDelay);
            if (!_isSensitivityDownCommandEnabled)
                return;
            _longPressOnSensitivityDownCommandActive = true;
            while (_isSensitivityDownCommandEnabled)
            {
                if (IsVolumeOrSensitivityAtEndOfTheRange(SensitivityRaw, Direction.Decrease))
                {
                    _isSensitivityDownCommandEnabled = false;
                    return;
                }

                if (!await SendRemoteControlTask(RemoteControlCommand.RemoteVolumeProgramLeftPress))
                {
                    _isSensitivityDownCommandEnabled = false;
                    break;
                }
            }
            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Shared range check for volume and sensitivity on raw steps from 0 to 30. It tests exact
        /// equality, so for example 30 with Increase and 0 with Decrease return true, while 29 with
        /// Increase or 1 with Decrease return false.
        /// </summary>
        public static bool IsVolumeOrSensitivityAtEndOfTheRange(int value, Direction direction)
        {
            // Returns true only for (Increase, 30) and (Decrease, 0); every other pair of value
            // and direction returns false.
            return direction == Direction.Increase && value == 30 ?
                    true :
                    direction == Direction.Decrease && value == 0 ?
                    true :
                    false;
        }

        private void VolumeUpArrowReleased()
        {
            // Clearing the flag stops a waiting or looping press handler at its next check; the
            // hold flag is left as is, so the click that follows the release is still ignored.
            _isVolumeUpCommandEnabled = false;
            // Enables the commands again at once, without waiting for a send the hold loop may
            // still have in flight.
            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Ends a volume down press the same way: clears the flag the press handler polls, then
        /// enables the commands.
        /// </summary>
        private void VolumeDownArrowReleased()
        {
            _isVolumeDownCommandEnabled = false;
            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Ends a sensitivity up press: clears the flag polled by the press handler and enables the
        /// commands.
        /// </summary>
        private void SensitivityUpArrowReleased()
        {
            _isSensitivityUpCommandEnabled = false;
            _externalCommandManager.EnableCommands();
        }

        /// <summary>
        /// Ends a sensitivity down press: clears the flag polled by the press handler and enables
        /// the commands.
        /// </summary>
        private void SensitivityDownArrowReleased()
        {
            _isSensitivityDownCommandEnabled = false;
            _externalCommandManager.EnableCommands();
        }

        #endregion

        #endregion

        #endregion
    }
}
