namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
    public enum MedicalDeviceType
    {
        /// <summary>
        /// Values start at 1, so 0 is not a valid device type.
        /// </summary>
        Processor = 1,
        Implant = 2,

        /// <summary>
        /// Wireless Relay.
        /// </summary>
        WirelessRelay = 3,
        Unknown = 0,
        // Names the app uses for the same kinds.
        PROCESSOR = Processor,
        HearingProcessor = Processor,
        AudioProcesor = Processor,
        Device = Processor,
        Remote = Processor,
        HearingImplant = Implant,
        AudioLink = WirelessRelay,
        AUDIOLINK = WirelessRelay
    }
}
