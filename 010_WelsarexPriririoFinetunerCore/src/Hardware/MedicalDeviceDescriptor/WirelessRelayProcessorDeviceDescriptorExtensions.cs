namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    /// <summary>
    /// Class WirelessRelayProcessorDeviceDescriptorExtensions.
    /// </summary>
    public static class WirelessRelayProcessorDeviceDescriptorExtensions
    {
        /// <summary>
        /// Determines whether [has bluetooth device descriptor] [the specified wireless relay processor device descriptor].
        /// </summary>
        /// <param name="wirelessRelayProcessorDeviceDescriptor">The wireless relay processor device descriptor.</param>
        /// <param name="bluetoothProcessorDescriptor">The bluetooth processor descriptor.</param>
        /// <returns><c>true</c> if [has bluetooth device descriptor] [the specified wireless relay processor device descriptor]; otherwise, <c>false</c>.</returns>
        public static bool ContainsBluetoothDeviceDescriptor(this WirelessRelayProcessorDeviceDescriptor wirelessRelayProcessorDeviceDescriptor, out BluetoothProcessorDescriptor bluetoothProcessorDescriptor)
        {
            // Null on the false path so callers never see a stale value.
            bluetoothProcessorDescriptor = null;

            // No null check on the receiver, so a null descriptor throws NullReferenceException
            // here.
            if(!wirelessRelayProcessorDeviceDescriptor.IsBluetoothLeProcessor)
            {
                return false;
            }

            // Only Id, Side and Type carry over; the relay address has no place in a Bluetooth
            // processor descriptor.
            bluetoothProcessorDescriptor = new BluetoothProcessorDescriptor(
                    wirelessRelayProcessorDeviceDescriptor.Id,
                    wirelessRelayProcessorDeviceDescriptor.Side,
                    wirelessRelayProcessorDeviceDescriptor.Type);

            return true;
        }

        /// <summary>
        /// Creates the with bluetooth support.
        /// </summary>
        /// <param name="wirelessRelayProcessorDeviceDescriptor">The wireless relay processor device descriptor.</param>
        /// <returns>WirelessRelayProcessorDeviceDescriptor.</returns>
        public static WirelessRelayProcessorDeviceDescriptor CreateWithBluetoothSupport(this WirelessRelayProcessorDeviceDescriptor wirelessRelayProcessorDeviceDescriptor)
        {
            // Returns a new copy with the LE flag set and leaves the receiver unchanged; a null
            // receiver throws ArgumentNullException from the copy constructor.
            return new WirelessRelayProcessorDeviceDescriptor(wirelessRelayProcessorDeviceDescriptor, isBluetoothLeProcessor: true);
        }
    }
}
