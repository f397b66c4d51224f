using System;
using System.Collections.Generic;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    /// <summary>
    /// Extensions for <see cref="ProcessorRemoteControlState"/>
    /// </summary>
    public static class ProcessorRemoteControlStateExtensions
    {
        #region [Converter methods]

        /// <summary>
        /// Keys are typed as object and hold two kinds of value: boxed ProcessorInputSelection
        /// values and boxed int hash codes. An enum key and an int key never compare equal, so a
        /// lookup with the enum finds only the SetInput commands and a lookup with the int finds
        /// only the ToggleProgram commands. Keep both kinds distinct, because adding the same kind
        /// of key twice throws when the dictionary is built.
        /// </summary>
        private static readonly Dictionary<object, RemoteControlCommand> ProcessorInputSelectionToInputCommandSelection =
            new Dictionary<object, RemoteControlCommand>
            {
                {ProcessorInputSelection.Microphone, RemoteControlCommand.SetInputMic},
                {ProcessorInputSelection.MicrophoneAndMagneticCoil, RemoteControlCommand.SetInputMicCoil},
                {ProcessorInputSelection.MagneticCoil, RemoteControlCommand.SetInputCoil},
                {ProcessorInputSelection.Microphone.GetHashCode(), RemoteControlCommand.ToggleProgram1},
                {ProcessorInputSelection.MagneticCoil.GetHashCode(), RemoteControlCommand.ToggleProgram2},
                {ProcessorInputSelection.MicrophoneAndMagneticCoil.GetHashCode(), RemoteControlCommand.ToggleProgram3},
                {ProcessorInputSelection.None.GetHashCode(), RemoteControlCommand.ToggleProgram4}
            };

        #endregion

        #region [State methods]

        /// <summary>
        /// Sets the state from some processor status.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="asicStatus">The asic status.</param>
        /// <param name="audioStreamingEnabled">if set to <c>true</c> [audio streaming enabled].</param>
        /// <exception cref="ArgumentException">
        /// Cannot set state from {asicStatus} ({asicStatus.GetType().Name}). This method only supports AsicStatusTppes.
        /// </exception>
        public static void SetStateFrom(this ProcessorRemoteControlState state, object asicStatus, bool audioStreamingEnabled)
        {
            // Anything other than an AsicStatusTppe is rejected, so this overload only unwraps the
            // status and forwards it to the strongly typed overload.
            if (!(asicStatus is AsicStatusTppe localAsicStatus))
            {
                throw new ArgumentException($@"Cannot set state from {asicStatus} ({asicStatus.GetType().Name}). This method only supports AsicStatusTppes.");
            }

            // The pattern variable is used so that the typed overload is chosen at compile time
            // instead of this one recursing.
            SetStateFrom(state, localAsicStatus, audioStreamingEnabled);
        }

        /// <summary>
        /// Sets the state from some processor status.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="asicStatus">The asic status.</param>
        /// <param name="audioStreamingEnabled">if set to <c>true</c> [audio streaming enabled].</param>
        public static void SetStateFrom(this ProcessorRemoteControlState state, AsicStatusTppe asicStatus, bool audioStreamingEnabled)
        {
            // Only the state fields are copied here. Reading the status has no side effect on the
            // processor.
            state.Volume = asicStatus.Vol;
            state.VolumeScaled = asicStatus.VolScaled;
            state.VolumeStep = asicStatus.StepVol;
            // The processor reports a threshold, and the state shows sensitivity as its inverse.
            // For example, if SensitivityMax were 10 and Thr were 3, Sensitivity would be 7. The
            // scaled value below is inverted the same way.
            state.Sensitivity = AsicStatusTppe.SensitivityMax - asicStatus.Thr;
            state.SensitivityScaled = AsicStatusTppe.SensitivityMax - asicStatus.ThrScaled;
            state.SensitivityStep = asicStatus.StepThr;
            // Prog is taken from the status here. The overload that takes currentProgram
            // overwrites it afterwards.
            state.SelectedProgram = asicStatus.Prog;
            state.BatteryLow = asicStatus.BatteryLow;
            state.BatteryEmpty = asicStatus.BatteryEmpty();
            state.MonitorOutputEnabled = asicStatus.MonitorStatus;
            state.AudioStreamingEnabled = audioStreamingEnabled;

            // Both inputs active is checked first, because otherwise the single-input branches
            // would match it. When neither coil nor mic is set, ProcessorInputSelection keeps its
            // previous value instead of being reset.
            if (asicStatus.Coil && asicStatus.Mic)
            {
                state.ProcessorInputSelection = ProcessorInputSelection.MicrophoneAndMagneticCoil;
            }
            else if (asicStatus.Coil)
            {
                state.ProcessorInputSelection = ProcessorInputSelection.MagneticCoil;
            }
            else if (asicStatus.Mic)
            {
                state.ProcessorInputSelection = ProcessorInputSelection.Microphone;
            }
        }

        /// <summary>
        /// Sets the state from some processor status, using caller information to complete the state (like audio streaming status and current program).
        /// Since this is information not known to the ProcessorRemoteControlState.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="asicStatus">The asic status.</param>
        /// <param name="currentProgram">The current program.</param>
        /// <param name="audioStreamingMuted">if set to <c>true</c> [audio streaming muted].</param>
        public static void SetStateFrom(this ProcessorRemoteControlState state, AsicStatusTppe asicStatus, int currentProgram, bool audioStreamingMuted)
        {
            // Everything is filled from the status first, so that the caller's program can then
            // replace the program read from the status.
            state.SetStateFrom(asicStatus, audioStreamingMuted);

            // This must come after the call above, or it would be overwritten by asicStatus.Prog.
            state.SelectedProgram = currentProgram;
        }

        /// <summary>
        /// Sets the state from another processor state (only looks at the state variable, this is similar to using a copy-constructor)
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="otherState">State of the other.</param>
        public static void SetStateFrom(this ProcessorRemoteControlState state, ProcessorRemoteControlState otherState)
        {
            // Every state field is copied, including the input selection and streaming flag. No
            // reference to otherState is kept.
            state.Volume = otherState.Volume;
            state.VolumeStep = otherState.VolumeStep;
            state.VolumeScaled = otherState.VolumeScaled;
            state.Sensitivity = otherState.Sensitivity;
            state.SensitivityScaled = otherState.SensitivityScaled;
            state.SensitivityStep = otherState.SensitivityStep;
            state.SelectedProgram = otherState.SelectedProgram;
            state.BatteryLow = otherState.BatteryLow;
            state.BatteryEmpty = otherState.BatteryEmpty;
            state.MonitorOutputEnabled = otherState.MonitorOutputEnabled;
            state.AudioStreamingEnabled = otherState.AudioStreamingEnabled;
            state.ProcessorInputSelection = otherState.ProcessorInputSelection;
        }

        /// <summary>
        /// Transfers the data (only state variables in common) from the state to processorBasicSettings
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="processorBasicSettings">The processor basic settings.</param>
        /// <exception cref="ArgumentNullException">processorBasicSettings cannot be null</exception>
        public static void TransferDataTo(this ProcessorRemoteControlState state, IProcessorBasicSettings processorBasicSettings)
        {
            // Only the target is checked. A null state fails on the first property read with a
            // NullReferenceException.
            if (processorBasicSettings == null)
            {
                throw new ArgumentNullException(nameof(processorBasicSettings));
            }

            // Only fields that both types share are written. VolumeStep and SensitivityStep have
            // no counterpart and are not transferred.
            processorBasicSettings.Volume = state.Volume;
            processorBasicSettings.VolumeScaled = state.VolumeScaled;
            processorBasicSettings.Sensitivity = state.Sensitivity;
            processorBasicSettings.SensitivityScaled = state.SensitivityScaled;
            processorBasicSettings.Program = state.SelectedProgram;
            processorBasicSettings.ProcessorInputSelection = state.ProcessorInputSelection;

            processorBasicSettings.IsMonitorOutputEnabled = state.MonitorOutputEnabled;
            processorBasicSettings.IsAudioStreamingEnabled = state.AudioStreamingEnabled;

            processorBasicSettings.BatteryEmpty = state.BatteryEmpty;
            processorBasicSettings.BatteryLow = state.BatteryLow;
        }

        #endregion
    }
}
