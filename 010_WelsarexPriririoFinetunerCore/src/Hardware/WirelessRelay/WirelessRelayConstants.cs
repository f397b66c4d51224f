namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    using System.Collections.Generic;

    public static class WirelessRelayConstants
    {
        /// <summary>
        /// Upper bound on attempts to start a Wi2C session before giving up.
        /// </summary>
        public const int DefaultMaximumStartWi2CSessionRetries = 3;
        /// <summary>
        /// Timeout for a remote control command, in the same unit as the other relay timeouts.
        /// </summary>
        public const int DefaultRemoteControlCommandTimeout = 3000;
        public const int DefaultMaximumUpdateStateRetries = 2;
        public const int WirelessRelayMaximumWi2CTransmissionBlocksPerTransfer = Communication.Packets.MasterCommandPayloads.SendWi2cPacketCommandPayload.MaximumNumberOfWi2cCommands;
        public const int BleTransactionTimeout = 3000;
        public const string WirelessRelayQualifiedName = "DRADEDOR AudioLink";
        /// <summary>
        /// Lazily yields the advertised Bluetooth names used to recognise a relay during discovery.
        /// </summary>
        public static IEnumerable<string> BluetoothNames
        {
            get
            {
                yield return "DRADEDOR AirStreamer";
            }
        }
    }
}
