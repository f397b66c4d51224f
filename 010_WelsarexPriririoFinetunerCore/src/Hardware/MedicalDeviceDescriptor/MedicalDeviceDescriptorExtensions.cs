namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    using System;

    /// <summary>
    /// Class MedicalDeviceDescriptorExtensions.
    /// </summary>
    public static class MedicalDeviceDescriptorExtensions
    {
        /// <summary>
        /// Determines whether [is bluetooth processor descriptor] [the specified bluetooth processor descriptor].
        /// </summary>
        /// <param name="medicalDeviceDescriptor">The medical device descriptor.</param>
        /// <param name="bluetoothProcessorDescriptor">The bluetooth processor descriptor.</param>
        /// <returns><c>true</c> if [is bluetooth processor descriptor] [the specified bluetooth processor descriptor]; otherwise, <c>false</c>.</returns>
        public static bool IsBluetoothProcessorDescriptor(this MedicalDeviceDescriptor medicalDeviceDescriptor, out BluetoothProcessorDescriptor bluetoothProcessorDescriptor)
        {
            // Set first so the out value is null on every false return, including after a caught
            // exception.
            bluetoothProcessorDescriptor = null;

            try
            {
                switch (medicalDeviceDescriptor.DeviceCode)
                {
                    case DeviceCode.BluetoothProcessor:
                        bluetoothProcessorDescriptor = new BluetoothProcessorDescriptor(medicalDeviceDescriptor);
                        return true;

                    case DeviceCode.WirelessRelayProcessor:
                        // The Bluetooth descriptor is built from the relay processor's Id, Side
                        // and Type; the relay address is dropped.
                        if (new WirelessRelayProcessorDeviceDescriptor(medicalDeviceDescriptor).ContainsBluetoothDeviceDescriptor(out var bluetoothDevice))
                        {
                            bluetoothProcessorDescriptor = bluetoothDevice;
                            return true;
                        }
                        break;
                    case DeviceCode.WirelessRelay:
                        return false;

                    default:
                        // Unknown device codes throw here and are swallowed by the catch below, so
                        // they end up as false.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch(Exception) { }

            return false;
        }
    }
}
