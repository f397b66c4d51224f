namespace Welsarex.Priririo.Finetuner.Core.RemoteControl
{
    public partial class ProcessorRemoteControlCombinedViewModel
    {
        private bool _isVolumeSyncControlEnabled;
        private bool _isSensitivitySyncControlEnabled;
        private bool _isRestoreDefaultsSyncControlEnabled;

        /// <summary>Whether volume can be combined: both sides are there and allow it.</summary>
        public bool IsVolumeSyncControlEnabled
        {
            get => _isVolumeSyncControlEnabled;
            set { if (_isVolumeSyncControlEnabled != value) { _isVolumeSyncControlEnabled = value; OnPropertyChanged(nameof(IsVolumeSyncControlEnabled)); } }
        }

        public bool IsSensitivitySyncControlEnabled
        {
            get => _isSensitivitySyncControlEnabled;
            set { if (_isSensitivitySyncControlEnabled != value) { _isSensitivitySyncControlEnabled = value; OnPropertyChanged(nameof(IsSensitivitySyncControlEnabled)); } }
        }

        public bool IsRestoreDefaultsSyncControlEnabled
        {
            get => _isRestoreDefaultsSyncControlEnabled;
            set { if (_isRestoreDefaultsSyncControlEnabled != value) { _isRestoreDefaultsSyncControlEnabled = value; OnPropertyChanged(nameof(IsRestoreDefaultsSyncControlEnabled)); } }
        }

        // Each SetUnset command toggles its combined mode; switching one on is tracked.
        private void SetUnsetVolumeControlToCombinedMode() => IsVolumeControlInCombinedMode = Toggle(IsVolumeControlInCombinedMode, "Volume");

        private void SetUnsetSensitivityControlToCombinedMode() => IsSensitivityControlInCombinedMode = Toggle(IsSensitivityControlInCombinedMode, "Sensitivity");

        private void SetUnsetProgramControlToCombinedMode() => IsProgramControlInCombinedMode = Toggle(IsProgramControlInCombinedMode, "Program");

        private void SetUnsetInputSelectionControlToCombinedMode() => IsInputSelectionControlInCombinedMode = Toggle(IsInputSelectionControlInCombinedMode, "InputSelection");

        private void SetUnsetSetToDefaultValuesControlToCombinedMode() => IsSetToDefaultValuesInCombinedMode = Toggle(IsSetToDefaultValuesInCombinedMode, "SetToDefaultValues");

        private void OnChangeMonitorOutputStateCombinedMode() => IsMicMonitorInCombinedMode = Toggle(IsMicMonitorInCombinedMode, "MicMonitor");

        private void OnChangeStreamingStateCombinedMode() => IsStreamingInCombinedMode = Toggle(IsStreamingInCombinedMode, "Streaming");

        private bool Toggle(bool combined, string option)
        {
            if (!combined)
            {
                TrackCombinedModeActivated(option);
            }

            return !combined;
        }
    }
}
