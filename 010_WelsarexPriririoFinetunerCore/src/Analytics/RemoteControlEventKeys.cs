namespace Welsarex.Priririo.Finetuner.Core.Analytics
{
    /// <summary>
    /// Names of the analytics events sent for remote control commands.
    /// </summary>
    public static class RemoteControlEventKeys
    {
        /// <summary>
        /// These strings are the event names as recorded; renaming one starts a separate event. The
        /// constant names and values need not match.
        /// </summary>
        public const string VolumeUpKey = "RemoteControlVolumeUp";
        public const string VolumeDownKey = "RemoteControlVolumeDown";
        public const string SensitivityUpKey = "RemoteControlSensitivityUp";
        public const string SensitivityDownKey = "RemoteControlSensitivityDown";
        public const string VolumeSensitivityUpKey = "RemoteControlVolumeSensitivityUp";
        public const string ProcessorInputSelectionKey = "RemoteControlProcessorInputSelected";
        public const string MonitorOutputSelectedKey = "RemoteControlMonitorOutputSelected";
        public const string OtaModeOnKey = "RemoteControlOtaModeOn";
        public const string OtaModeOffKey = "RemoteControlOtaModeOff";
        public const string ProgramSelectedKey = "RemoteControlProgramSelected";
    }
}
