using System;

namespace Finetuner.Configuration.CommunicationInterface
{
    /// <summary>
    /// This is a flags enum, so values combine bitwise. WirelessRelay | BluetoothLe equals 3, and
    /// NotDefined must stay 0 so that an empty set is detected.
    /// </summary>
    [Flags]
    public enum CommunicationInterface
    {
        NotDefined = 0,
        WirelessRelay = 1,
        BluetoothLe = 2,
        // Every interface a remote control runs over.
        RemoteControl = WirelessRelay | BluetoothLe,
    }
}
