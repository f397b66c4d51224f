/*
 * Controls both processors at once. Each function (volume, sensitivity, program, input, defaults,
 * mic monitor and streaming) has action commands, a command that switches combined mode, and flags
 * for whether combined mode is on and, for most, whether combining is valid.
 * UpdateCommandsCanExecuteState refreshes what the commands currently allow.
 */
using Welsarex.Priririo.Finetuner.Core.Model;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
    using System.Collections.ObjectModel;

    public interface IProcessorRemoteControlCombinedViewModel
    {
        /// <summary>
        /// VolumeUpCommand is a single step; the Pressed and Released commands mark the start and
        /// end of a hold, which Constants times with MS_LONG_VOLUME_UP_START_DETECTION.
        /// </summary>
        RelayCommand VolumeUpCommand { get; }

        RelayCommand VolumeUpPressedCommand { get; }

        RelayCommand VolumeUpReleasedCommand { get; }

        RelayCommand VolumeDownCommand { get; }

        RelayCommand VolumeDownPressedCommand { get; }

        RelayCommand VolumeDownReleasedCommand { get; }

        /// <summary>
        /// Switches volume between combined and separate control; IsVolumeControlCombinationValid
        /// tells whether combining is allowed at the moment.
        /// </summary>
        RelayCommand SetUnsetVolumeControlToCombinedModeCommand { get; }

        bool IsVolumeControlInCombinedMode { get; }

        bool IsVolumeControlCombinationValid { get; }

        /// <summary>
        /// Sensitivity mirrors volume: a single step, a press and release pair for holds, a combine
        /// switch and two flags.
        /// </summary>
        RelayCommand SensitivityUpCommand { get; }

        RelayCommand SensitivityUpPressedCommand { get; }

        RelayCommand SensitivityUpReleasedCommand { get; }

        RelayCommand SensitivityDownCommand { get; }

        RelayCommand SensitivityDownPressedCommand { get; }

        RelayCommand SensitivityDownReleasedCommand { get; }

        RelayCommand SetUnsetSensitivityControlToCombinedModeCommand { get; }

        bool IsSensitivityControlInCombinedMode { get; }

        bool IsSensitivityControlCombinationValid { get; }

        /// <summary>
        /// Takes the program number as parameter; Program holds the current combined value and
        /// Programs the choices to show.
        /// </summary>
        RelayCommand<int> ChangeActiveProgramCommand { get; }

        RelayCommand SetUnsetProgramControlToCombinedModeCommand { get; }

        bool IsProgramControlCombinationValid { get; }

        bool IsProgramControlInCombinedMode { get; }

        int Program { get; }

        ObservableCollection<ProgramViewModel> Programs { get; }

        /// <summary>
        /// Takes one ProcessorInputSelection value, normally one of the entries in Inputs.
        /// </summary>
        RelayCommand<ProcessorInputSelection> ChangeActiveProcessorInputSelectionCommand { get; }

        RelayCommand SetUnsetInputSelectionControlToCombinedModeCommand { get; }

        bool IsInputSelectionCombinationValid { get; }

        bool IsInputSelectionControlInCombinedMode { get; }

        ProcessorInputSelection InputSelection { get; }

        ObservableCollection<ProcessorInputSelection> Inputs { get; }

        RelayCommand SetToDefaultValuesCommand { get; }

        RelayCommand SetToDefaultValuesControlToCombinedModeCommand { get; }

        bool IsSetToDefaultValuesInCombinedMode { get; }

        bool IsSetToDefaultValuesCombinationValid { get; }

        /// <summary>
        /// Unlike the other groups, mic monitor and streaming have no CombinationValid flag; the
        /// bool parameter of their state commands gives the state to set.
        /// </summary>
        bool IsMicMonitorInCombinedMode { get; }

        RelayCommand ChangeMonitorOutputStateCombinedModeCommand { get; }

        RelayCommand<bool> ChangeMonitorOutputStateCommand { get; }

        bool IsStreamingInCombinedMode { get; }

        RelayCommand SetStreamingStateCombinedModeCommand { get; }

        RelayCommand<bool> SetStreamingStateCommand { get; }

        /// <summary>
        /// Recomputes the can-execute state of all the commands above.
        /// </summary>
        void UpdateCommandsCanExecuteState();
    }
}
