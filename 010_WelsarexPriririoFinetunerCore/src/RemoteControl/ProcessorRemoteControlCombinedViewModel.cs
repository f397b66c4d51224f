/*
 * Drives two remote-controlled processors, left and right, as one pair: every combined action
 * sends the same remote-control command to both processor view models at once and succeeds only if
 * both report success. Combined-mode flags are copied from the configuration view model once both
 * processors are connected and are all cleared when either one disconnects or any paired send
 * fails. Program and input selection are mirrored from the two processors and show a value only
 * when both sides agree. Volume and sensitivity support a single step on tap and a repeating step
 * while a button is held, with a press command, a release command and a tap command working
 * together through shared stop and long-press flags. While a command is in flight, the shared
 * command manager disables other commands and then enables them again when the command finishes.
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
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Model;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl
{
    public partial class ProcessorRemoteControlCombinedViewModel : BaseModel, IProcessorRemoteControlCombinedViewModel
    {
        #region Properties
        #region Volume

        /// <summary>
        /// Command for one volume step up on both processors; its handler declines to run while a
        /// hold-to-repeat is active or when either side is already at the top of its range.
        /// </summary>
        public RelayCommand VolumeUpCommand
        {
            get
            {
                return _volumeUpCommand;
            }
            private set
            {
                // Setters in this class compare with the stored value first and raise
                // PropertyChanged only on a real change, so reassigning the same command or flag
                // causes no binding refresh.
                if (Equals(_volumeUpCommand, value))
                    return;

                _volumeUpCommand = value;
                OnPropertyChanged(nameof(VolumeUpCommand));
            }
        }
        
        public RelayCommand VolumeUpPressedCommand
        {
            get
            {
                return _volumeUpPressedCommand;
            }
            private set
            {
                if (Equals(_volumeUpPressedCommand, value))
                    return;

                _volumeUpPressedCommand = value;
                OnPropertyChanged(nameof(VolumeUpPressedCommand));
            }
        }

        public RelayCommand VolumeUpReleasedCommand
        {
            get
            {
                return _volumeUpReleasedCommand;
            }
            private set
            {
                if (Equals(_volumeUpReleasedCommand, value))
                    return;

                _volumeUpReleasedCommand = value;
                OnPropertyChanged(nameof(VolumeUpReleasedCommand));
            }
        }

        public RelayCommand VolumeDownCommand
        {
            get
            {
                return _volumeDownCommand;
            }
            private set
            {
                if (Equals(_volumeDownCommand, value))
                    return;

                _volumeDownCommand = value;
                OnPropertyChanged(nameof(VolumeDownCommand));
            }
        }
        
        public RelayCommand VolumeDownPressedCommand
        {
            get
            {
                return _volumeDownPressedCommand;
            }
            private set
            {
                if (Equals(_volumeDownPressedCommand, value))
                    return;

                _volumeDownPressedCommand = value;
                OnPropertyChanged(nameof(VolumeDownPressedCommand));
            }
        }
        
        public RelayCommand VolumeDownReleasedCommand
        {
            get
            {
                return _volumeDownReleasedCommand;
            }
            private set
            {
                if (Equals(_volumeDownReleasedCommand, value))
                    return;

                _volumeDownReleasedCommand = value;
                OnPropertyChanged(nameof(VolumeDownReleasedCommand));
            }
        }
        
        /// <summary>
        /// Toggle command for combined volume control; it is created as a plain RelayCommand rather
        /// than through the command manager.
        /// </summary>
        public RelayCommand SetUnsetVolumeControlToCombinedModeCommand
        {
            get
            {
                return _setUnsetVolumeControlToCombinedModeCommand;
            }
            private set
            {
                if (Equals(_setUnsetVolumeControlToCombinedModeCommand, value))
                    return;

                _setUnsetVolumeControlToCombinedModeCommand = value;
                OnPropertyChanged(nameof(SetUnsetVolumeControlToCombinedModeCommand));
            }
        }
        
        /// <summary>
        /// True when volume commands should act on both processors together; set from configuration
        /// on connect and cleared by any disconnect or failed paired send.
        /// </summary>
        public bool IsVolumeControlInCombinedMode
        {
            get
            {
                return _isVolumeControlInCombinedMode;
            }
            private set
            {
                if (_isVolumeControlInCombinedMode == value)
                    return;

                _isVolumeControlInCombinedMode = value;
                OnPropertyChanged(nameof(IsVolumeControlInCombinedMode));
            }
        }        
        
        #endregion

        #region Sensitivity

        public RelayCommand SensitivityUpCommand
        {
            get
            {
                return _sensitivityUpCommand;
            }
            private set
            {
                if (Equals(_sensitivityUpCommand, value))
                    return;

                _sensitivityUpCommand = value;
                OnPropertyChanged(nameof(SensitivityUpCommand));
            }
        }
        
        public RelayCommand SensitivityUpPressedCommand
        {
            get
            {
                return _sensitivityUpPressedCommand;
            }
            private set
            {
                if (Equals(_sensitivityUpPressedCommand, value))
                    return;

                _sensitivityUpPressedCommand = value;
                OnPropertyChanged(nameof(SensitivityUpPressedCommand));
            }
        }

        public RelayCommand SensitivityUpReleasedCommand
        {
            get
            {
                return _sensitivityUpReleasedCommand;
            }
            private set
            {
                if (Equals(_sensitivityUpReleasedCommand, value))
                    return;

                _sensitivityUpReleasedCommand = value;
                OnPropertyChanged(nameof(SensitivityUpReleasedCommand));
            }
        }
        
        public RelayCommand SensitivityDownCommand
        {
            get
            {
                return _sensitivityDownCommand;
            }
            private set
            {
                if (Equals(_sensitivityDownCommand, value))
                    return;

                _sensitivityDownCommand = value;
                OnPropertyChanged(nameof(SensitivityDownCommand));
            }
        }
        
        public RelayCommand SensitivityDownPressedCommand
        {
            get
            {
                return _sensitivityDownPressedCommand;
            }
            private set
            {
                if (Equals(_sensitivityDownPressedCommand, value))
                    return;

                _sensitivityDownPressedCommand = value;
                OnPropertyChanged(nameof(SensitivityDownPressedCommand));
            }
        }

        public RelayCommand SetUnsetSensitivityControlToCombinedModeCommand
        {
            get
            {
                return _setUnsetSensitivityControlToCombinedModeCommand;
            }
            private set
            {
                if (Equals(_setUnsetSensitivityControlToCombinedModeCommand, value))
                    return;

                _setUnsetSensitivityControlToCombinedModeCommand = value;
                OnPropertyChanged(nameof(SetUnsetSensitivityControlToCombinedModeCommand));
            }
        }
        
        public bool IsSensitivityControlInCombinedMode
        {
            get
            {
                return _isSensitivityControlInCombinedMode;
            }
            private set
            {
                if (_isSensitivityControlInCombinedMode == value)
                    return;

                _isSensitivityControlInCombinedMode = value;
                OnPropertyChanged(nameof(IsSensitivityControlInCombinedMode));
            }
        }
        
        public RelayCommand SensitivityDownReleasedCommand
        {
            get
            {
                return _sensitivityDownReleasedCommand;
            }
            private set
            {
                if (Equals(_sensitivityDownReleasedCommand, value))
                    return;

                _sensitivityDownReleasedCommand = value;
                OnPropertyChanged(nameof(SensitivityDownReleasedCommand));
            }
        }

        #endregion

        #region Programs

        /// <summary>
        /// Takes a program number that must be a key of _programCommands, which has entries only
        /// for 1 to 4.
        /// </summary>
        public RelayCommand<int> ChangeActiveProgramCommand
        {
            get
            {
                return _changeActiveProgramCommand;
            }
            private set
            {
                if (Equals(_changeActiveProgramCommand, value))
                    return;

                _changeActiveProgramCommand = value;
                OnPropertyChanged(nameof(ChangeActiveProgramCommand));
            }
        }
        
        public RelayCommand SetUnsetProgramControlToCombinedModeCommand
        {
            get
            {
                return _setUnsetProgramControlToCombinedModeCommand;
            }
            private set
            {
                if (Equals(_setUnsetProgramControlToCombinedModeCommand, value))
                    return;

                _setUnsetProgramControlToCombinedModeCommand = value;
                OnPropertyChanged(nameof(SetUnsetProgramControlToCombinedModeCommand));
            }
        }

        /// <summary>
        /// Unlike the volume and sensitivity flags, this flag has a public setter, so code outside
        /// this class can change it too.
        /// </summary>
        public bool IsProgramControlInCombinedMode
        {
            get
            {
                return _isProgramControlInCombinedMode;
            }
            set
            {
                if (_isProgramControlInCombinedMode == value)
                    return;
                _isProgramControlInCombinedMode = value;
                OnPropertyChanged(nameof(IsProgramControlInCombinedMode));
            }
        }

        /// <summary>
        /// Public flag paired with IsProgramControlInCombinedMode; its getter and setter only store
        /// the value and raise PropertyChanged.
        /// </summary>
        public bool IsProgramControlCombinationValid
        {
            get
            {
                return _isProgramControlCombinationValid;
            }
            set
            {
                if (_isProgramControlCombinationValid == value)
                    return;
                _isProgramControlCombinationValid = value;
                OnPropertyChanged(nameof(IsProgramControlCombinationValid));
            }
        }
                
        /// <summary>
        /// Program shared by both processors, or 0 when they differ or either reports 0; only
        /// UpdateProgramProperty writes it.
        /// </summary>
        public int Program
        {
            get
            {
                return _program;
            }
            private set
            {
                if (_program == value)
                    return;

                _program = value;
                OnPropertyChanged(nameof(Program));
            }
        }

        /// <summary>
        /// The collection is created once in the constructor and never replaced, so a view can bind
        /// to this reference a single time.
        /// </summary>
        public ObservableCollection<ProgramViewModel> Programs => _programs;
        
        #endregion

        #region InputSelection

        public RelayCommand<ProcessorInputSelection> ChangeActiveProcessorInputSelectionCommand
        {
            get
            {
                return _changeActiveProcessorInputSelectionCommand;
            }
            private set
            {
                if (Equals(_changeActiveProcessorInputSelectionCommand, value))
                    return;

                _changeActiveProcessorInputSelectionCommand = value;
                OnPropertyChanged(nameof(ChangeActiveProcessorInputSelectionCommand));
            }
        }

        public RelayCommand SetUnsetInputSelectionControlToCombinedModeCommand
        {
            get
            {
                return _setUnsetInputSelectionControlToCombinedModeCommand;
            }
            private set
            {
                if (Equals(_setUnsetInputSelectionControlToCombinedModeCommand, value))
                    return;

                _setUnsetInputSelectionControlToCombinedModeCommand = value;
                OnPropertyChanged(nameof(SetUnsetInputSelectionControlToCombinedModeCommand));
            }
        }

        public bool IsInputSelectionCombinationValid
        {
            get
            {
                return _isInputSelectionCombinationValid;
            }
            set
            {
                if (_isInputSelectionCombinationValid == value)
                    return;
                _isInputSelectionCombinationValid = value;
                OnPropertyChanged(nameof(IsInputSelectionCombinationValid));
            }
        }

        public bool IsInputSelectionControlInCombinedMode
        {
            get
            {
                return _isInputSelectionControlInCombinedMode;
            }
            set
            {
                if (_isInputSelectionControlInCombinedMode == value)
                    return;
                _isInputSelectionControlInCombinedMode = value;
                OnPropertyChanged(nameof(IsInputSelectionControlInCombinedMode));
            }
        }

        /// <summary>
        /// Input shared by both processors, or UNKNOWN when they differ or either is UNKNOWN; only
        /// UpdateInputSelectionProperty writes it.
        /// </summary>
        public ProcessorInputSelection InputSelection
        {
            get
            {
                return _inputSelection;
            }
            private set
            {
                if (_inputSelection == value)
                    return;
                _inputSelection = value;
                OnPropertyChanged(nameof(InputSelection));
            }
        }

        /// <summary>
        /// Like Programs, this collection instance is fixed for the object's lifetime.
        /// </summary>
        public ObservableCollection<ProcessorInputSelection> Inputs => _inputs;
        #endregion

        #region Reset default settings

        public RelayCommand SetToDefaultValuesCommand
        {
            get
            {
                return _setToDefaultValuesCommand;
            }
            private set
            {
                if (Equals(_setToDefaultValuesCommand, value))
                    return;

                _setToDefaultValuesCommand = value;
                OnPropertyChanged(nameof(SetToDefaultValuesCommand));
            }
        }
        
        public RelayCommand SetToDefaultValuesControlToCombinedModeCommand
        {
            get
            {
                return _setToDefaultValuesControlToCombinedModeCommand;
            }
            private set
            {
                if (Equals(_setToDefaultValuesControlToCombinedModeCommand, value))
                    return;

                _setToDefaultValuesControlToCombinedModeCommand = value;
                OnPropertyChanged(nameof(SetToDefaultValuesControlToCombinedModeCommand));
            }
        }

        /// <summary>
        /// True when restoring defaults should act on both processors; follows the same connect,
        /// disconnect and failure rules as the other combined-mode flags.
        /// </summary>
        public bool IsSetToDefaultValuesInCombinedMode
        {
            get
            {
                return _isSetToDefaultValuesInCombinedMode;
            }
            private set
            {
                if (_isSetToDefaultValuesInCombinedMode == value)
                    return;

                _isSetToDefaultValuesInCombinedMode = value;
                OnPropertyChanged(nameof(IsSetToDefaultValuesInCombinedMode));
            }
        }
        
        #endregion

        #region Common properties

        /// <summary>
        /// Public flag for volume; its setter only stores the value and raises PropertyChanged when
        /// it changes.
        /// </summary>
        public bool IsVolumeControlCombinationValid
		{
            get
            {
                return _isVolumeControlCombinationValid;
            }
            set
            {
                if (_isVolumeControlCombinationValid == value)
                    return;
                _isVolumeControlCombinationValid = value;
                OnPropertyChanged(nameof(IsVolumeControlCombinationValid));
            }
        }

		public bool IsSensitivityControlCombinationValid
		{
			get
			{
				return _isSensitivityControlCombinationValid;
			}
			set
			{
				if (_isSensitivityControlCombinationValid == value)
					return;
				_isSensitivityControlCombinationValid = value;
				OnPropertyChanged(nameof(IsSensitivityControlCombinationValid));
			}
		}

		public bool IsSetToDefaultValuesCombinationValid
		{
			get
			{
				return _isSetToDefaultValuesCombinationValid;
			}
			set
			{
				if (_isSetToDefaultValuesCombinationValid == value)
					return;
				_isSetToDefaultValuesCombinationValid = value;
				OnPropertyChanged(nameof(IsSetToDefaultValuesCombinationValid));
			}
		}

        /// <summary>
        /// Combined-mode flag for the microphone monitor, set from ShouldCombineMicMonitor on
        /// connect and cleared on disconnect or failure.
        /// </summary>
        public bool IsMicMonitorInCombinedMode
        {
            get
            {
                return _isMicMonitorInCombinedMode;
            }
            set
            {
                if (_isMicMonitorInCombinedMode == value)
                    return;
                _isMicMonitorInCombinedMode = value;
                OnPropertyChanged(nameof(IsMicMonitorInCombinedMode));
            }
        }
        
        public RelayCommand ChangeMonitorOutputStateCombinedModeCommand
        {
            get
            {
                return _changeMonitorOutputStateCombinedModeCommand;
            }
            private set
            {
                if (Equals(_changeMonitorOutputStateCombinedModeCommand, value))
                    return;

                _changeMonitorOutputStateCombinedModeCommand = value;
                OnPropertyChanged(nameof(ChangeMonitorOutputStateCombinedModeCommand));
            }
        }
        
        public RelayCommand<bool> ChangeMonitorOutputStateCommand
        {
            get
            {
                return _changeMonitorOutputStateCommand;
            }
            private set
            {
                if (Equals(_changeMonitorOutputStateCommand, value))
                    return;

                _changeMonitorOutputStateCommand = value;
                OnPropertyChanged(nameof(ChangeMonitorOutputStateCommand));
            }
        }

        /// <summary>
        /// Combined-mode flag for streaming; it has a private setter and is written only by
        /// UpdateSettingsFlags and ResetAllCombinationFlags.
        /// </summary>
        public bool IsStreamingInCombinedMode
        {
            get
            {
                return _isStreamingInCombinedMode;
            }
            private set
            {
                if (_isStreamingInCombinedMode == value)
                {
                    return;
                }

                _isStreamingInCombinedMode = value;
                OnPropertyChanged(nameof(IsStreamingInCombinedMode));
            }
        }

        public RelayCommand SetStreamingStateCombinedModeCommand
        {
            get
            {
                return _setStreamingStateCombinedModeCommand;
            }
            private set
            {
                if (Equals(_setStreamingStateCombinedModeCommand, value))
                    return;

                _setStreamingStateCombinedModeCommand = value;
                OnPropertyChanged(nameof(SetStreamingStateCombinedModeCommand));
            }
        }

        public RelayCommand<bool> SetStreamingStateCommand
        {
            get
            {
                return _setStreamingStateCommand;
            }
            private set
            {
                if (Equals(_setStreamingStateCommand, value))
                    return;

                _setStreamingStateCommand = value;
                OnPropertyChanged(nameof(SetStreamingStateCommand));
            }
        }
        #endregion
        #endregion

        #region Fields

        /// <summary>
        /// Maps one-based program numbers to their change commands; 0 has no entry because
        /// elsewhere it means there is no common program.
        /// </summary>
        private readonly Dictionary<int, RemoteControlCommand> _programCommands = new Dictionary<int, RemoteControlCommand>
        {
            { 1, RemoteControlCommand.CHANGE_PROGRAM_1 },
            { 2, RemoteControlCommand.CHANGE_PROGRAM_2 },
            { 3, RemoteControlCommand.CHANGE_PROGRAM_3 },
            { 4, RemoteControlCommand.CHANGE_PROGRAM_4 },
        };
        
        /// <summary>
        /// UNKNOWN has no entry, so only the three concrete inputs can be requested through
        /// OnChangeActiveInputSelectionExecute.
        /// </summary>
        private readonly Dictionary<ProcessorInputSelection, RemoteControlCommand> _inputSelectionCommands
            = new Dictionary<ProcessorInputSelection, RemoteControlCommand>
        {
            { ProcessorInputSelection.MIC, RemoteControlCommand.CHANGE_INPUT_TO_MIC },
            { ProcessorInputSelection.LINE, RemoteControlCommand.CHANGE_INPUT_TO_LINE },
            { ProcessorInputSelection.AUX, RemoteControlCommand.CHANGE_INPUT_TO_AUX },
        };
        
        /// <summary>
        /// Both processor view models are subscribed to in the constructor and receive every paired
        /// command.
        /// </summary>
        private readonly ProcessorRemoteControlViewModel _leftProcessorViewModel;
        private readonly ProcessorRemoteControlViewModel _rightProcessorViewModel;
        private readonly ConfigurationViewModel _configurationViewModel;
        /// <summary>
        /// Shared manager that builds most commands here and disables or enables them around each
        /// send.
        /// </summary>
        private readonly RelayCommandExecutionManager _commandManager;

        #region Volume
        private RelayCommand _volumeUpCommand;
        private RelayCommand _volumeUpPressedCommand;
        private RelayCommand _volumeUpReleasedCommand;
        private RelayCommand _volumeDownCommand;
        private RelayCommand _volumeDownPressedCommand;
        private RelayCommand _volumeDownReleasedCommand;
        private RelayCommand _setUnsetVolumeControlToCombinedModeCommand;

        /// <summary>
        /// Set once a press has outlasted the detection delay; the next press clears it, and until
        /// then ShouldAbortVolumeUp rejects tap steps, so the tap that follows a hold adds no extra
        /// step.
        /// </summary>
        private bool _isPerformingLongVolumeUp;
        private bool _isPerformingLongVolumeDown;
        private bool _isVolumeControlInCombinedMode;

        /// <summary>
        /// Stop requests for the hold loops, set by the release handlers, by reaching the end of
        /// the range, or by a failed send.
        /// </summary>
        private bool _stopVolumeUp;
        private bool _stopVolumeDown;
        #endregion

        #region Sensitivity
        private RelayCommand _sensitivityUpCommand;
        private RelayCommand _sensitivityUpPressedCommand;
        private RelayCommand _sensitivityUpReleasedCommand;
        private RelayCommand _sensitivityDownCommand;
        private RelayCommand _sensitivityDownPressedCommand;
        private RelayCommand _sensitivityDownReleasedCommand;
        private RelayCommand _setUnsetSensitivityControlToCombinedModeCommand;

        /// <summary>
        /// Sensitivity counterparts of the volume hold and stop flags, used the same way by the
        /// sensitivity press and release handlers.
        /// </summary>
        private bool _isPerformingLongSensitivityUp;
        private bool _isPerformingLongSensitivityDown;
        private bool _stopSensitivityUp;
        private bool _stopSensitivityDown;
        private bool _isSensitivityControlInCombinedMode;
		#endregion
        
        #region Programs
        private RelayCommand<int> _changeActiveProgramCommand;
        private RelayCommand _setUnsetProgramControlToCombinedModeCommand;
        private bool _isProgramControlInCombinedMode;
		private bool _isProgramControlCombinationValid;
        private int _program;
        private readonly ObservableCollection<ProgramViewModel> _programs;
        #endregion

        #region Inputs
        private RelayCommand<ProcessorInputSelection> _changeActiveProcessorInputSelectionCommand;
        private RelayCommand _setUnsetInputSelectionControlToCombinedModeCommand;
        private ProcessorInputSelection _inputSelection;
        private readonly ObservableCollection<ProcessorInputSelection> _inputs;
        private bool _isInputSelectionCombinationValid;
        private bool _isInputSelectionControlInCombinedMode;
        #endregion

        #region Reset Default Settings
        private RelayCommand _setToDefaultValuesCommand;
        private RelayCommand _setToDefaultValuesControlToCombinedModeCommand;
        private bool _isSetToDefaultValuesInCombinedMode;
        #endregion

        #region Setting changed flags

        private bool _isVolumeControlCombinationValid;
        private bool _isSensitivityControlCombinationValid;        
		private bool _isSetToDefaultValuesCombinationValid;
        private bool _isMicMonitorInCombinedMode;
        private bool _isStreamingInCombinedMode;
		#endregion

        #region Common commands
        private RelayCommand _changeMonitorOutputStateCombinedModeCommand;
        private RelayCommand<bool> _changeMonitorOutputStateCommand;
        private RelayCommand _setStreamingStateCombinedModeCommand;
        private RelayCommand<bool> _setStreamingStateCommand;
        #endregion

		#endregion

		#region Private members

		private readonly SynchronizationContext _synchronizationContext;
        /// <summary>
        /// Held while the connection-state handlers update or clear the combined-mode flags, so
        /// updates triggered by the left and right processors do not interleave.
        /// </summary>
        private readonly object _handlerLock = new object();

        #endregion

        #region Analytics

        /// <summary>
        /// Analytics event name and option values sent by TrackCombinedModeActivated; each option
        /// string labels one kind of combined control.
        /// </summary>
        private const string CombinedModeActivatedEventName = "RemoteControlCombinedModeActivated";
        private const string OptionPropertyName = "Option";
        private const string VolumeActivatedOption = "VolumeActivated";
        private const string SensitivityActivatedOption = "SensitivityActivated";
        private const string SetToDefaultsActivatedOption = "SetToDefaultsActivated";
        private const string InputActivatedOption = "InputActivated";
        private const string ProgramActivatedOption = "ProgramActivated";
        private const string MicMonitorActivatedOption = "MicMonitorActivated";
        private const string AudioStreamingActivatedOption = "AudioStreamingActivated";

        #endregion

        #region Constructor

        /// <summary>
        /// The order of steps matters: the command manager must be stored before InitializeCommands
        /// calls CreateCommand, and the property-changed subscriptions come last, so the handlers
        /// never run against commands that are not yet built.
        /// </summary>
        public ProcessorRemoteControlCombinedViewModel(ProcessorRemoteControlViewModel leftProcessorViewModel,
			ProcessorRemoteControlViewModel rightProcessorViewModel,
            ConfigurationViewModel configurationViewModel,
            RelayCommandExecutionManager commandManager,
            IAnalyticsService analyticsService)
		{
            // Both collections are built here, before anything can bind to Programs or Inputs.
            _programs = new ObservableCollection<ProgramViewModel>();
	        _inputs = new ObservableCollection<ProcessorInputSelection>();

            _commandManager = commandManager;
            _analyticsService = analyticsService;
            _leftProcessorViewModel = leftProcessorViewModel;
	        _rightProcessorViewModel = rightProcessorViewModel;
	        _configurationViewModel = configurationViewModel;

            // Creates every command and assigns it through the property setters, which raise
            // PropertyChanged for each one.
            InitializeCommands();

	        // From here on, changes to connection state, program or input on either processor
	        // reach this view model.
	        _leftProcessorViewModel.PropertyChanged += LeftProcessorViewModelOnPropertyChanged;
	        _rightProcessorViewModel.PropertyChanged += RightProcessorViewModelOnPropertyChanged;
            _synchronizationContext = SynchronizationContext.Current;
        }

        #endregion

        /// <summary>
        /// Lets outside code re-enable the managed commands, for example after a state change made
        /// elsewhere.
        /// </summary>
        public void UpdateCommandsCanExecuteState()
        {
            _commandManager.EnableCommands();
        }
		
        #region Event handlers

		/// <summary>
		/// Reacts only to connection state, program and input selection changes on the left
		/// processor; every other property change returns at the first check.
		/// </summary>
		private void LeftProcessorViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Early filter so the frequent changes to other properties, such as volume, pass
			// through without further work.
			if (e.PropertyName != nameof(ProcessorRemoteControlViewModel.ProcessorInputSelection) &&
          e.PropertyName != nameof(ProcessorRemoteControlViewModel.ConnectionState) &&
                e.PropertyName != nameof(ProcessorRemoteControlViewModel.Program))
		        return;

		    switch (e.PropertyName)
		    {
                case nameof(ProcessorRemoteControlViewModel.ConnectionState):
		            // Only CONNECTED and DISCONNECTED act; any other connection state leaves the
		            // flags as they are.
		            switch (_leftProcessorViewModel.ConnectionState)
		            {
		                case ConnectionState.CONNECTED:
		                    lock (_handlerLock)
		                    {
		                        // UpdateSettingsFlags itself checks that both sides are connected,
		                        // so when only the left side has connected the flags stay
		                        // unchanged until the right side connects too.
		                        UpdateSettingsFlags();
		                    }
		                    break;
                        case ConnectionState.DISCONNECTED:
		                    lock (_handlerLock)
		                    {
		                        // Either side disconnecting clears every combined mode, because a
		                        // paired command can no longer reach both processors.
		                        ResetAllCombinationFlags();
		                    }		                    
		                    break;
		            }
                    break;
                case nameof(ProcessorRemoteControlViewModel.Program):
		            // Recomputes the shared program from both sides; while a program switch is in
		            // flight the call returns without doing anything.
		            UpdateProgramProperty();
                    break;
                case nameof(ProcessorRemoteControlViewModel.ProcessorInputSelection):
		            UpdateInputSelectionProperty();
                    break;
		    }
		}

        /// <summary>
        /// Mirror of the left handler for the right processor; both handlers share the same lock
        /// and the same update methods, so it does not matter which side reports first.
        /// </summary>
        private void RightProcessorViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(ProcessorRemoteControlViewModel.ProcessorInputSelection) &&
                e.PropertyName != nameof(ProcessorRemoteControlViewModel.ConnectionState) &&
                e.PropertyName != nameof(ProcessorRemoteControlViewModel.Program))
                return;

            switch (e.PropertyName)
            {
                case nameof(ProcessorRemoteControlViewModel.ConnectionState):
                    switch (_rightProcessorViewModel.ConnectionState)
                    {
                        case ConnectionState.CONNECTED:
                            lock (_handlerLock)
                            {
                                UpdateSettingsFlags();
                            }
                            break;
                        case ConnectionState.DISCONNECTED:
                            lock (_handlerLock)
                            {
                                ResetAllCombinationFlags();
                            }
                            break;
                    }
                    break;
                case nameof(ProcessorRemoteControlViewModel.Program):
                    UpdateProgramProperty();
                    break;
                case nameof(ProcessorRemoteControlViewModel.ProcessorInputSelection):
                    UpdateInputSelectionProperty();
                    break;
            }
        }

	    /// <summary>
	    /// True only when both processors report CONNECTED; any other state on either side gives
	    /// false.
	    /// </summary>
	    private bool IsConnected()
	    {
	        return
	            _leftProcessorViewModel.ConnectionState == ConnectionState.CONNECTED &&
	            _rightProcessorViewModel.ConnectionState == ConnectionState.CONNECTED;
	    }
        
	    /// <summary>
	    /// Example: MIC and MIC gives true; MIC and LINE gives false; UNKNOWN and UNKNOWN gives
	    /// false, because an unknown input never counts as a match.
	    /// </summary>
	    private bool AreInputsMatching()
	    {
	        return
	            _leftProcessorViewModel.ProcessorInputSelection != ProcessorInputSelection.UNKNOWN &&
	            _rightProcessorViewModel.ProcessorInputSelection != ProcessorInputSelection.UNKNOWN &&
	            _leftProcessorViewModel.ProcessorInputSelection == _rightProcessorViewModel.ProcessorInputSelection;
	    }
        
	    /// <summary>
	    /// Program 0 is treated as no program. Example: 2 and 2 gives true; 2 and 3 gives false; 0
	    /// and 0 gives false.
	    /// </summary>
	    private bool AreProgramsMatching()
	    {
	        return
	            _leftProcessorViewModel.Program != 0 &&
	            _rightProcessorViewModel.Program != 0 &&
	            _leftProcessorViewModel.Program == _rightProcessorViewModel.Program;
	    }

	    /// <summary>
	    /// Publishes the left processor's input only when both sides agree, otherwise UNKNOWN.
	    /// </summary>
	    private void UpdateInputSelectionProperty()
	    {
	        // During a switch each processor reports its new input separately, so the mixed state
	        // in between would briefly show UNKNOWN; the switch handler calls this method again
	        // once both sends have finished.
	        if (_isPerformingInputSwitch)
	            return;
            
	        // Example: left LINE and right LINE gives InputSelection LINE; left LINE and right AUX
	        // gives UNKNOWN.
	        var inputSelection = (AreInputsMatching()) ? _leftProcessorViewModel.ProcessorInputSelection : ProcessorInputSelection.UNKNOWN;
	        InputSelection = (inputSelection == ProcessorInputSelection.UNKNOWN) ? ProcessorInputSelection.UNKNOWN : inputSelection;
	    }

	    /// <summary>
	    /// Publishes the left processor's program when both sides match, otherwise 0; it is skipped
	    /// during a switch for the same reason as the input update.
	    /// </summary>
	    private void UpdateProgramProperty()
	    {
	        if (_isPerformingProgramSwitch)
	            return;

	        // Example: left 3 and right 3 gives Program 3; left 3 and right 1 gives 0.
	        var program = (AreProgramsMatching()) ? _leftProcessorViewModel.Program : 0;
	        Program = (program == 0) ? 0 : program;
	    }
        #endregion

        /// <summary>
        /// Sends one command to both processors at the same time and reports true only if both
        /// sends report true. An optional follow-up query brings fresh state back after commands
        /// whose effect must be read back.
        /// </summary>
        private async Task<bool> SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand command, bool waitForProcessingCompletion = false)
        {
            //Do not use ConfigureAwait(false) as this will generate Cross Thread exceptions when updating observable properties
            var tasks = new[]
            {
                _leftProcessorViewModel.SendRemoteControlTask(command, true),
                _rightProcessorViewModel.SendRemoteControlTask(command, true),
            };

            // Both sends are started before this await, so the two processors receive the command
            // in parallel rather than one after the other.
            var results = await Task.WhenAll(tasks);

            // Volume commands, both custom get and set and the single steps, get an extra wait of
            // Constants.MS_VOLUME_COMMAND_READY after both sends finish. This also sets the pace
            // of the hold-to-repeat volume loops, while sensitivity commands get no such wait.
            if (command == RemoteControlCommand.GET_VOLUME_CUSTOM_1 ||
                command == RemoteControlCommand.SET_VOLUME_CUSTOM_1 ||
                command == RemoteControlCommand.GET_VOLUME_CUSTOM_2 ||
                command == RemoteControlCommand.SET_VOLUME_CUSTOM_2 ||
                command == RemoteControlCommand.GET_VOLUME_CUSTOM_3 ||
                command == RemoteControlCommand.SET_VOLUME_CUSTOM_3 ||
                command == RemoteControlCommand.INCREASE_VOLUME ||
                command == RemoteControlCommand.DECREASE_VOLUME)
            {
                await Task.Delay(Constants.MS_VOLUME_COMMAND_READY);
            }

            // When requested, both processors are asked for their mic monitor state after the main
            // command; the result of this query does not affect the return value.
            if (waitForProcessingCompletion)
            {
                //Do not use ConfigureAwait(false) as this will generate Cross Thread exceptions when updating observable properties
                await Task.WhenAll(
                    _leftProcessorViewModel.SendRemoteControlTask(RemoteControlCommand.GET_MIC_MONITOR_ON_OFF, true),
                    _rightProcessorViewModel.SendRemoteControlTask(RemoteControlCommand.GET_MIC_MONITOR_ON_OFF, true));
            }

            // Example: left true and right false gives false, which leads every caller here to
            // clear all combined modes.
            return results.All(x => x);
        }

        #region Private methods

        /// <summary>
        /// Clears every combined-mode flag; called on any disconnect and after any failed paired
        /// send, so combined control needs a fresh connect before it comes back.
        /// </summary>
        private void ResetAllCombinationFlags()
        {
            IsVolumeControlInCombinedMode = false;
            IsSensitivityControlInCombinedMode = false;
            IsProgramControlInCombinedMode = false;
            IsInputSelectionControlInCombinedMode = false;
            IsSetToDefaultValuesInCombinedMode = false;
            IsMicMonitorInCombinedMode = false;
            IsStreamingInCombinedMode = false;
        }

        /// <summary>
        /// Copies each ShouldCombine setting from configuration into the matching combined-mode
        /// flag.
        /// </summary>
        private void UpdateSettingsFlags()
        {
            // Without this guard, the first side to connect would turn combined modes on while the
            // other side still could not receive commands.
            if (!IsConnected())
                return;

            IsVolumeControlInCombinedMode = _configurationViewModel.ShouldCombineVolume;
            IsSensitivityControlInCombinedMode = _configurationViewModel.ShouldCombineSensitivity;
            IsProgramControlInCombinedMode = _configurationViewModel.ShouldCombinePrograms;
            IsInputSelectionControlInCombinedMode = _configurationViewModel.ShouldCombineInputs;
            IsSetToDefaultValuesInCombinedMode = _configurationViewModel.ShouldCombineRestoreDefaults;
            IsMicMonitorInCombinedMode = _configurationViewModel.ShouldCombineMicMonitor;
            IsStreamingInCombinedMode = _configurationViewModel.ShouldCombineStreaming;
        }

        /// <summary>
        /// Sends the combined-mode analytics event with the given option. Nothing is sent when no
        /// analytics service was supplied, and any exception from tracking is caught and dropped,
        /// so the caller goes on regardless.
        /// </summary>
        private void TrackCombinedModeActivated(string option)
        {
            try
            {
                _analyticsService?.TrackEvent(CombinedModeActivatedEventName, new Dictionary<string, string>
                {
                    { OptionPropertyName, option }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds all commands. Volume, sensitivity, program, input, defaults, monitor and
        /// streaming actions go through the command manager so they can be disabled as a group;
        /// several combined-mode toggles are plain RelayCommands outside that group.
        /// </summary>
        private void InitializeCommands()
        {
            #region Volume Commands

            // Toggle commands created with new RelayCommand are not made by _commandManager, so
            // its DisableCommands and EnableCommands calls do not work through them.
            SetUnsetVolumeControlToCombinedModeCommand = new RelayCommand(SetUnsetVolumeControlToCombinedMode);

            VolumeUpCommand = _commandManager.CreateCommand(OnVolumeUpExecute);
            VolumeUpPressedCommand = _commandManager.CreateCommand(OnVolumeUpPressedExecute);
            VolumeUpReleasedCommand = _commandManager.CreateCommand(OnVolumeUpReleasedExecute);
            
            VolumeDownCommand = _commandManager.CreateCommand(OnVolumeDownExecute);
            VolumeDownPressedCommand = _commandManager.CreateCommand(OnVolumeDownPressedExecute);
            VolumeDownReleasedCommand = _commandManager.CreateCommand(OnVolumeDownReleasedExecute);
            
            #endregion

            #region Sensitivity Commands

            SetUnsetSensitivityControlToCombinedModeCommand = new RelayCommand(SetUnsetSensitivityControlToCombinedMode);
            
            SensitivityUpCommand = _commandManager.CreateCommand(OnSensitivityUpExecute);
            SensitivityUpPressedCommand = _commandManager.CreateCommand(OnSensitivityUpPressedExecute);
            SensitivityUpReleasedCommand = _commandManager.CreateCommand(OnSensitivityUpReleasedExecute);

            SensitivityDownCommand = _commandManager.CreateCommand(OnSensitivityDownExecute);
            SensitivityDownPressedCommand = _commandManager.CreateCommand(OnSensitivityDownPressedExecute);
            SensitivityDownReleasedCommand = _commandManager.CreateCommand(OnSensitivityDownReleasedExecute);

            #endregion

            #region Program commands

            SetUnsetProgramControlToCombinedModeCommand = new RelayCommand(SetUnsetProgramControlToCombinedMode);
            ChangeActiveProgramCommand = _commandManager.CreateCommand<int>(OnChangeActiveProgramExecute);

            #endregion

            #region Input Selection

            // Unlike the other combined-mode toggles, the input selection toggle is created
            // through the command manager.
            SetUnsetInputSelectionControlToCombinedModeCommand = _commandManager.CreateCommand(SetUnsetInputSelectionControlToCombinedMode);
            ChangeActiveProcessorInputSelectionCommand = _commandManager.CreateCommand<ProcessorInputSelection>(OnChangeActiveInputSelectionExecute);

            #endregion

            #region Reset Default Settings

            SetToDefaultValuesControlToCombinedModeCommand = new RelayCommand(SetUnsetSetToDefaultValuesControlToCombinedMode);
            SetToDefaultValuesCommand = _commandManager.CreateCommand(OnSetToDefaultValuesExecute);

            #endregion

            #region Speaker output commands

            ChangeMonitorOutputStateCommand = _commandManager.CreateCommand<bool>(OnChangeMonitorOutputState);
            ChangeMonitorOutputStateCombinedModeCommand = _commandManager.CreateCommand(OnChangeMonitorOutputStateCombinedMode);

            #endregion
            
            SetStreamingStateCommand = _commandManager.CreateCommand<bool>(OnChangeStreamingStateExecute);
            SetStreamingStateCombinedModeCommand = _commandManager.CreateCommand(OnChangeStreamingStateCombinedMode);
        }

        /// <summary>
        /// True if either processor's raw sensitivity is at the end of its range in the given
        /// direction; with one side at the limit, neither side is stepped further.
        /// </summary>
        private bool IsSensitivityAtEndOfTheRange(Common.Direction direction)
        {
            return
                ProcessorRemoteControlViewModel.IsVolumeOrSensitivityAtEndOfTheRange(_leftProcessorViewModel.SensitivityRaw, direction) ||
                ProcessorRemoteControlViewModel.IsVolumeOrSensitivityAtEndOfTheRange(_rightProcessorViewModel.SensitivityRaw, direction);
        }

        /// <summary>
        /// Same test for raw volume: the pair counts as at the end as soon as one processor does.
        /// </summary>
        private bool IsVolumeAtEndOfTheRange(Common.Direction direction)
        {
            return
                ProcessorRemoteControlViewModel.IsVolumeOrSensitivityAtEndOfTheRange(_leftProcessorViewModel.VolumeRaw, direction) ||
                ProcessorRemoteControlViewModel.IsVolumeOrSensitivityAtEndOfTheRange(_rightProcessorViewModel.VolumeRaw, direction);
        }

        #region Volume
        /// <summary>
        /// One volume step up on both processors, for a tap; it is rejected during an active hold
        /// or at the top of the range.
        /// </summary>
        private async void OnVolumeUpExecute()
        {
           if (ShouldAbortVolumeUp())
                return;
            // Commands stay disabled for the whole paired send, including the volume-ready delay,
            // so a second tap cannot overlap the first.
            _commandManager.DisableCommands();
			var success = await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.INCREASE_VOLUME);
			
            // A failed send on either side ends combined mode for every control, not just volume.
            if (!success)
            {
                ResetAllCombinationFlags();               
            }

            _commandManager.EnableCommands();
        }

        /// <summary>
        /// Starts hold detection for volume up. If the button is released before the detection
        /// delay ends, nothing is sent here; otherwise both processors are stepped up repeatedly
        /// until release, end of range, or failure.
        /// </summary>
        private async void OnVolumeUpPressedExecute()
        {
            // Leaves only the tap and release commands usable, so the release can always stop the
            // loop and the tap can still fire.
            _commandManager.DisableAllCommandsExceptSelected(VolumeUpCommand, VolumeUpReleasedCommand);
            _stopVolumeUp = false;
            _isPerformingLongVolumeUp = false;

            // Waits for Constants.MS_LONG_VOLUME_UP_START_DETECTION; a release during this wait
            // sets _stopVolumeUp, and the check below then ends the method.
            await Task.Delay(Constants.MS_LONG_VOLUME_UP_START_DETECTION);
			
            // A short press ends here and leaves re-enabling to the release handler.
            if (_stopVolumeUp)
                return;

            _isPerformingLongVolumeUp = true;

            // Each pass sends one paired step; the release sets _stopVolumeUp, which is seen at
            // this check after the current step finishes, so at most one step follows the release.
            while (!_stopVolumeUp)
            {
                // Stopping at the end of the range returns without re-enabling commands; the
                // release handler re-enables them when the button is let go.
                if (IsVolumeAtEndOfTheRange(Common.Direction.INCREMENT))
                {
                    _stopVolumeUp = true;
                    return;
                }

                // On failure, combined modes are cleared, the loop breaks and the commands are
                // re-enabled below.
                if (!await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.INCREASE_VOLUME))
                {
                    _stopVolumeUp = true;
                    ResetAllCombinationFlags();
                    break;
                }
            }
			
            // Reached after a stop set while a step was in flight or after a failed step.
            _commandManager.EnableCommands();
        }

        /// <summary>
        /// Signals the hold loop to stop and re-enables commands at once, even while a step may
        /// still be in flight.
        /// </summary>
        private void OnVolumeUpReleasedExecute()
        {
            _stopVolumeUp = true;
            _commandManager.EnableCommands();
        }

        /// <summary>
        /// Blocks a tap step while a hold is active, and also at the top of the range, so no
        /// command is sent that neither side could apply.
        /// </summary>
        private bool ShouldAbortVolumeUp()
        {
            if (_isPerformingLongVolumeUp)
                return true;

            if (IsVolumeAtEndOfTheRange(Common.Direction.INCREMENT))
                return true;

            return false;
        }
        
        /// <summary>
        /// One volume step down on both processors, following the same steps as OnVolumeUpExecute
        /// with DECREASE_VOLUME.
        /// </summary>
        private async void OnVolumeDownExecute()
        {
            if (ShouldAbortVolumeDown())
                return;
            _commandManager.DisableCommands();
            var success = await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.DECREASE_VOLUME);
            if (!success)
            {
				ResetAllCombinationFlags();                
            }
            _commandManager.EnableCommands();
        }

        /// <summary>
        /// Hold-to-repeat for volume down; it works like OnVolumeUpPressedExecute but uses the
        /// decrement direction, its own detection delay and the down stop and long-press flags.
        /// </summary>
        private async void OnVolumeDownPressedExecute()
        {
            _commandManager.DisableAllCommandsExceptSelected(VolumeDownCommand, VolumeDownReleasedCommand);
            _stopVolumeDown = false;
            _isPerformingLongVolumeDown = false;

            await Task.Delay(Constants.MS_LONG_VOLUME_DOWN_START_DETECTION);
			
            if (_stopVolumeDown)
                return;

            _isPerformingLongVolumeDown = true;

            while (!_stopVolumeDown)
            {
                if (IsVolumeAtEndOfTheRange(Common.Direction.DECREMENT))
                {
                    _stopVolumeDown = true;
                    return;
                }

                if (!await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.DECREASE_VOLUME))
                {
                    _stopVolumeDown = true;
                    ResetAllCombinationFlags();                        
                    break;
                }
            }
			
            _commandManager.EnableCommands();
        }

        /// <summary>
        /// Stops the volume down loop and re-enables commands.
        /// </summary>
        private void OnVolumeDownReleasedExecute()
        {
            _stopVolumeDown = true;
            _commandManager.EnableCommands();
        }

        private bool ShouldAbortVolumeDown()
        {
            if (_isPerformingLongVolumeDown)
                return true;

            if (IsVolumeAtEndOfTheRange(Common.Direction.DECREMENT))
                return true;

            return false;
        }
        #endregion

        #region Sensitivity
        /// <summary>
        /// One sensitivity step up on both processors; unlike volume, the paired send adds no ready
        /// delay after the step.
        /// </summary>
        private async void OnSensitivityUpExecute()
		{
            if (ShouldAbortSensitivityUp())
                return;
            _commandManager.DisableCommands();
            var success = await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.INCREASE_SENSITIVITY);
            if (!success)
            {
				ResetAllCombinationFlags();                
            }
            _commandManager.EnableCommands();
        }

        /// <summary>
        /// Hold-to-repeat for sensitivity up using
        /// Constants.MS_LONG_SENSITIVITY_UP_START_DETECTION, following the same rules as the volume
        /// up hold.
        /// </summary>
        private async void OnSensitivityUpPressedExecute()
        {
            _commandManager.DisableAllCommandsExceptSelected(SensitivityUpCommand, SensitivityUpReleasedCommand);
            _stopSensitivityUp = false;
            _isPerformingLongSensitivityUp = false;

            await Task.Delay(Constants.MS_LONG_SENSITIVITY_UP_START_DETECTION);
			
            if (_stopSensitivityUp)
                return;

            _isPerformingLongSensitivityUp = true;

            // Without a ready delay for sensitivity commands, the repeat rate here depends only on
            // how long each paired send takes.
            while (!_stopSensitivityUp)
            {
                if (IsSensitivityAtEndOfTheRange(Common.Direction.INCREMENT))
                {
                    _stopSensitivityUp = true;
                    return;
                }

                if (!await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.INCREASE_SENSITIVITY))
                {
                    _stopSensitivityUp = true;
					ResetAllCombinationFlags();                        
                    break;
                }
            }
			
            _commandManager.EnableCommands();
        }

        private void OnSensitivityUpReleasedExecute()
        {
            _stopSensitivityUp = true;
            _commandManager.EnableCommands();
        }

        private bool ShouldAbortSensitivityUp()
        {
            if (_isPerformingLongSensitivityUp)
                return true;

            if (IsSensitivityAtEndOfTheRange(Common.Direction.INCREMENT))
                return true;

            return false;
        }

        /// <summary>
        /// One sensitivity step down on both processors, rejected during a hold or at the bottom of
        /// the range.
        /// </summary>
        private async void OnSensitivityDownExecute()
        {
            if (ShouldAbortSensitivityDown())
                return;

            _commandManager.DisableCommands();
            var success = await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.DECREASE_SENSITIVITY);
            if (!success)
            {
				ResetAllCombinationFlags();
            }
			_commandManager.EnableCommands();
		}

        private async void OnSensitivityDownPressedExecute()
        {
            _commandManager.DisableAllCommandsExceptSelected(SensitivityDownCommand, SensitivityDownReleasedCommand);
            _stopSensitivityDown = false;
            _isPerformingLongSensitivityDown = false;

            await Task.Delay(Constants.MS_LONG_SENSITIVITY_DOWN_START_DETECTION);
			
            if (_stopSensitivityDown)
                return;

            _isPerformingLongSensitivityDown = true;

            while (!_stopSensitivityDown)
            {
                if (IsSensitivityAtEndOfTheRange(Common.Direction.DECREMENT))
                {
                    _stopSensitivityDown = true;
                    return;
                }

                if (!await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.DECREASE_SENSITIVITY))
                {
                    _stopSensitivityDown = true;
					ResetAllCombinationFlags();                        
                    break;
                }
            }
			
            _commandManager.EnableCommands();
        }

        private void OnSensitivityDownReleasedExecute()
        {
            _stopSensitivityDown = true;
            _commandManager.EnableCommands();
        }

        private bool ShouldAbortSensitivityDown()
        {
            if (_isPerformingLongSensitivityDown)
                return true;

            if (IsSensitivityAtEndOfTheRange(Common.Direction.DECREMENT))
                return true;

            return false;
        }
        #endregion 

        /// <summary>
        /// Switches both processors to the given program and then republishes the shared program
        /// from their reported values.
        /// </summary>
        private async void OnChangeActiveProgramExecute(int program)
        {
            _commandManager.DisableCommands();
			// Suppresses UpdateProgramProperty while the two processors report their new programs
			// one at a time.
			_isPerformingProgramSwitch = true;
            // Passing true adds the mic monitor query to both processors after the switch. The
            // indexer throws KeyNotFoundException for any program outside 1 to 4.
            var result = await SendCommandToBothProcessorsAndWaitForCompletion(_programCommands[program], true);
            if (!result)
            {
                ResetAllCombinationFlags();
            }
            // The flag is cleared before the update call below, otherwise that call would return
            // without doing anything.
            _isPerformingProgramSwitch = false;
			UpdateProgramProperty();
            _commandManager.EnableCommands();
        }

		/// <summary>
		/// Set only while a paired input or program switch is running; the update methods check
		/// them to skip intermediate states.
		/// </summary>
		private bool _isPerformingInputSwitch;
		private bool _isPerformingProgramSwitch;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Switches both processors to the given input, then republishes the shared input; only
        /// MIC, LINE and AUX have commands in _inputSelectionCommands.
        /// </summary>
        private async void OnChangeActiveInputSelectionExecute(ProcessorInputSelection inputSelection)
        {
            _commandManager.DisableCommands();

            _isPerformingInputSwitch = true;

            // Unlike the program switch, no mic monitor query follows this command.
            var result = await SendCommandToBothProcessorsAndWaitForCompletion(_inputSelectionCommands[inputSelection]);

            if (!result)
            {
                ResetAllCombinationFlags();
            }

            // Cleared before the update so UpdateInputSelectionProperty is not skipped; if the two
            // sides now differ, InputSelection becomes UNKNOWN.
            _isPerformingInputSwitch = false;
            UpdateInputSelectionProperty();
            _commandManager.EnableCommands();
        }

        /// <summary>
        /// Restores default values on both processors and clears combined modes if either send
        /// fails.
        /// </summary>
        private async void OnSetToDefaultValuesExecute()
        {
            _commandManager.DisableCommands();

            var result = await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.SET_DEFAULT_VALUES);

            if (!result)
            {
                ResetAllCombinationFlags();
            }

            _commandManager.EnableCommands();
        }
        /// <summary>
        /// Brings both processors' monitor output to the requested state, sending commands only to
        /// the sides whose current state differs.
        /// </summary>
        private async void OnChangeMonitorOutputState(bool enabled)
        {
            _commandManager.DisableCommands();
            // The requested value is not passed to any command below; it only decides which
            // processors receive commands.
            var leftProcessorStateMatchesRequest = (_leftProcessorViewModel.IsMonitorOutputEnabled == enabled) ? true : false;
            var rightProcessorStateMatchesRequest = (_rightProcessorViewModel.IsMonitorOutputEnabled == enabled) ? true : false;
            // When both sides differ, the paired path is used: a query to both, then the set to
            // both with the follow-up query, and only this path clears combined modes on failure.
            if(!leftProcessorStateMatchesRequest && !rightProcessorStateMatchesRequest)
            {
                await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.GET_MIC_MONITOR_ON_OFF);
                var result = await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.SET_MIC_MONITOR_ON_OFF, true);
                if (!result)
                {
                    ResetAllCombinationFlags();
                } 
            }
            else if(!leftProcessorStateMatchesRequest)
            {
                // Only the left side differs, so only it is queried and then sent the set command;
                // the right processor is left alone.
                await _leftProcessorViewModel.SendRemoteControlTask(RemoteControlCommand.GET_MIC_MONITOR_ON_OFF, true);
                await _leftProcessorViewModel.SendRemoteControlTask(RemoteControlCommand.SET_MIC_MONITOR_ON_OFF, true);
            }
            else if (!rightProcessorStateMatchesRequest)
            {
                // Only the right side differs; when both sides already match the request, no
                // command is sent at all.
                await _rightProcessorViewModel.SendRemoteControlTask(RemoteControlCommand.GET_MIC_MONITOR_ON_OFF, true);
                await _rightProcessorViewModel.SendRemoteControlTask(RemoteControlCommand.SET_MIC_MONITOR_ON_OFF, true);
            }

            // Commands are re-enabled on every path, including when nothing was sent.
            _commandManager.EnableCommands();
        }

        /// <summary>
        /// Turns streaming on or off on both processors together and clears combined modes if
        /// either send fails.
        /// </summary>
        private async void OnChangeStreamingStateExecute(bool enabled)
        {
            _commandManager.DisableCommands();
            
            // The requested state picks SET_STREAMING_ON or SET_STREAMING_OFF; no volume delay or
            // follow-up query applies to either.
            if (enabled)
            {
                var result = await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.SET_STREAMING_ON);
                if (!result)
                {
                    ResetAllCombinationFlags();
                }
            }
            else
            {
                var result = await SendCommandToBothProcessorsAndWaitForCompletion(RemoteControlCommand.SET_STREAMING_OFF);
                if (!result)
                {
                    ResetAllCombinationFlags();
                }
            }            

            _commandManager.EnableCommands();
        }
		#endregion
	}
}
