/*
 * Three hardware setups valued 0 to 2; the last three names are aliases, so each setup has two
 * names that compare equal.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.DescriptorValidation
{
    public enum HardwareConfiguration
    {
        WirelessRelay,
        WirelessRelayProcessors,
        BluetoothProcessors,
        Wireless = WirelessRelay,
        WirelessWithoutWirelessRelay = WirelessRelayProcessors,
        WiredWithBluetooth = BluetoothProcessors
    }
}
