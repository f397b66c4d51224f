namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    /// <summary>
    /// Class WirelessRelayDeviceDescriptor.
    /// </summary>
    /// <seealso cref="BaseMedicalDeviceDescriptorObject" />
    public class WirelessRelayDeviceDescriptor : BaseMedicalDeviceDescriptorObject
    {
        /// <summary>
        /// Gets the device code.
        /// </summary>
        /// <value>The device code.</value>
        protected override DeviceCode DeviceCode => DeviceCode.WirelessRelay;

        /// <summary>
        /// Gets the bluetooth address.
        /// </summary>
        /// <value>The bluetooth address.</value>
        public string BluetoothAddress { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayDeviceDescriptor"/> class.
        /// </summary>
        /// <param name="bluetoothAddress">The bluetooth address.</param>
        public WirelessRelayDeviceDescriptor(string bluetoothAddress)
        {
            // The address is not checked; null or empty is kept as given.
            this.BluetoothAddress = bluetoothAddress;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayDeviceDescriptor" /> class.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public WirelessRelayDeviceDescriptor(MedicalDeviceDescriptor descriptor)
            : base(descriptor)
        {
        }

        /// <summary>
        /// Adds the properties.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        protected override void AddProperties(MedicalDeviceDescriptor descriptor)
        {
            // Stored as a string; a null address is stored as a null value under this key.
            descriptor.Properties[PropertyKeys.BluetoothAddress] = this.BluetoothAddress;
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        protected override void GetProperties(MedicalDeviceDescriptor descriptor)
        {
            // Reads null if the key is missing or holds a non-string value.
            this.BluetoothAddress = descriptor.GetProperty<string>(PropertyKeys.BluetoothAddress);
        }

        /// <summary>
        /// Keys of the stored properties.
        /// </summary>
        private static class PropertyKeys
        {
            /// <summary>
            /// Key numbers are per device type, so 0 here can coincide with another type's key 0
            /// without conflict.
            /// </summary>
            public const ushort BluetoothAddress = 0;
        }
    }
}
