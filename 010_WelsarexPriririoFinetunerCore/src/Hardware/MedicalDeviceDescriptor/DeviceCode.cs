/*
 * Numeric device kind codes starting at 1, so zero is unnamed; the uppercase names alias codes 2
 * and 3.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    public enum DeviceCode
    {        
        WirelessRelay = 1,
        WirelessRelayProcessor = 2,
        BluetoothProcessor = 3,
        WIRELESS_RELAY_PROCESSOR = WirelessRelayProcessor,
        BLUETOOTH_LOW_ENERGY_PROCESSOR = BluetoothProcessor
    }
}
