/*
 * Kinds of Bluetooth device event: discovery, bond change and connection stages.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    public enum BluetoothDeviceEventType
    {
        Discovered,
        BondStateChanged,
        Connecting,
        Connected,
        Disconnected
    }
}
