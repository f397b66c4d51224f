namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    public static class Constants
    {
        /// <summary>
        /// 2 * 1000 = 2000.
        /// </summary>
        public const int DefaultWirelessRelayAutoRefreshInterval = 2 * 1000;
        /// <summary>
        /// This is the default processorAutoRefreshInterval for SetActiveProcessorsAsync, 3000.
        /// </summary>
        public const int DefaultProcessorAutoRefreshInterval = 3 * 1000;
        /// <summary>
        /// Delay used around a program switch.
        /// </summary>
        public const int DefaultDelayForProgramSwitch = 175;
    }
}
