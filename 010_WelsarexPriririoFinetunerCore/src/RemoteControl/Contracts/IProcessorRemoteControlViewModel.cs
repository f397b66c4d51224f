/*
 * Remote control view model for one processor. It adds enable flags, the program and input lists,
 * and a command for each control to the model; volume and sensitivity are split into step, press
 * and release commands.
 */
using Welsarex.Priririo.Finetuner.Core.Model;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    using System.Collections.ObjectModel;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

    public interface IProcessorRemoteControlViewModel : IProcessorRemoteControlModel
    {
        // Enable properties
        bool IsVolumeControlEnabled { get; }

        bool IsSensitivityControlEnabled { get; }

        bool IsResetToDefaultsControlEnabled { get; }

        bool IsInputSelectionControlEnabled { get; }

        // Observable collections
        ObservableCollection<ProgramViewModel> Programs { get; }

        ObservableCollection<ProcessorInputSelection> Inputs { get; }

        /// <summary>
        /// The plain command makes one step; the Pressed and Released pair brackets a held button.
        /// </summary>
        RelayCommand VolumeUpCommand { get; }

        RelayCommand VolumeUpPressedCommand { get; }

        RelayCommand VolumeUpReleasedCommand { get; }

        RelayCommand VolumeDownCommand { get; }

        RelayCommand VolumeDownPressedCommand { get; }

        RelayCommand VolumeDownReleasedCommand { get; }

        RelayCommand SensitivityUpCommand { get; }

        RelayCommand SensitivityUpPressedCommand { get; }

        RelayCommand SensitivityUpReleasedCommand { get; }

        RelayCommand SensitivityDownCommand { get; }

        RelayCommand SensitivityDownPressedCommand { get; }

        RelayCommand SensitivityDownReleasedCommand { get; }

        /// <summary>
        /// The int parameter is the program to activate, the same type as Program; the input
        /// command takes one ProcessorInputSelection value.
        /// </summary>
        RelayCommand<int> ChangeActiveProgramCommand { get; }

        RelayCommand<ProcessorInputSelection> ChangeActiveProcessorInputSelectionCommand { get; }

        RelayCommand SetToDefaultValuesCommand { get; }

        /// <summary>
        /// These take a bool that gives the on or off state to apply, unlike the parameterless step
        /// commands.
        /// </summary>
        RelayCommand<bool> ChangeMonitorOutputStateCommand { get; }

        RelayCommand<bool> SetStreamingStateCommand { get; }
    }
}
