/*
 * Timing values for auto refresh and remote control commands.
 */
namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    public static class Constants
    {
        /// <summary>
        /// The relay refresh interval is 2 * 1000 = 2000 and the processor interval is 3 * 1000 =
        /// 3000; the processor value is the default for SetActiveProcessorsAsync.
        /// </summary>
        public const int DefaultWirelessRelayAutoRefreshInterval = 2 * 1000;
        public const int DefaultProcessorAutoRefreshInterval = 3 * 1000;
        public const int DefaultDelayForProgramSwitch = 175;
        // Milliseconds: a press held this long starts repeating; commands wait MS_VOLUME_COMMAND_READY between sends.
        public const int MS_LONG_VOLUME_UP_START_DETECTION = 150;
        public const int MS_LONG_VOLUME_DOWN_START_DETECTION = 150;
        public const int MS_LONG_SENSITIVITY_UP_START_DETECTION = 150;
        public const int MS_LONG_SENSITIVITY_DOWN_START_DETECTION = 150;
        public const int MS_VOLUME_COMMAND_READY = 175;
    }
}
