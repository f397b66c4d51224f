namespace Dradedor.Legacy.SignalProcessing.Asp2.Metadata
{
    /// <summary>
    /// Enum specifying if and which external control module should be associated with a bank.
    /// </summary>
    public enum RemoteControlInterface
    {
        /// <summary>
        /// Disable any external control module from affecting the bank.
        /// </summary>
        Off,

        /// <summary>
        /// Allow an external control module, based on Tele-coil cores in the head, to control this bank. I.e. enable tele-coil remote control on the bank.
        /// Also allow reverse telemetry in this bank.
        /// </summary>
        Telecoil,

        /// <summary>
        /// Allow an external control module, based on special wireless remotes, to control this bank.
        /// Also allow reverse telemetry in this bank.
        /// </summary>
        WirelessModule
    }
}
