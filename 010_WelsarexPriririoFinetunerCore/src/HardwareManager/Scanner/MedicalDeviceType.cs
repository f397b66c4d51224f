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
        WirelessRelay = 3
    }
}
