namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    using System;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

    /// <summary>
    /// Class WirelessRelayProcessorDeviceDescriptor.
    /// </summary>
    /// <seealso cref="BaseMedicalDeviceDescriptorObject" />
    public class WirelessRelayProcessorDeviceDescriptor : BaseMedicalDeviceDescriptorObject
    {
        /// <summary>
        /// Gets the device code.
        /// </summary>
        /// <value>The device code.</value>
        protected override DeviceCode DeviceCode => DeviceCode.WirelessRelayProcessor;

        /// <summary>
        /// Gets the initializer identifier.
        /// </summary>
        /// <value>The initializer identifier.</value>
        public int Id { get; private set; }

        /// <summary>
        /// Gets the relay bluetooth address.
        /// </summary>
        /// <value>The relay bluetooth address.</value>
        public string WirelessRelayBluetoothAddress { get; private set; }

        /// <summary>
        /// Gets the side.
        /// </summary>
        /// <value>The side.</value>
        public Side Side { get; private set; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public ProcessorType Type { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is bluetooth le processor.
        /// </summary>
        /// <value><c>true</c> if this instance is bluetooth le processor; otherwise, <c>false</c>.</value>
        public bool IsBluetoothLeProcessor { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayProcessorDeviceDescriptor"/> class.
        /// </summary>
        /// <param name="processorId">The processor identifier.</param>
        /// <param name="wirelessRelayBluetoothAddress">The wireless relay bluetooth address.</param>
        /// <param name="side">The side.</param>
        /// <param name="processorType">Type of the processor.</param>
        /// <param name="isBluetoothLeProcessor">if set to <c>true</c> [is bluetooth le processor].</param>
        public WirelessRelayProcessorDeviceDescriptor(int processorId, string wirelessRelayBluetoothAddress, Side side, ProcessorType processorType, bool isBluetoothLeProcessor = false)
        {
            // This constructor only sets properties; the property set is written later by the base
            // class.
            this.Id = processorId;
            this.WirelessRelayBluetoothAddress = wirelessRelayBluetoothAddress;
            this.Side = side;
            this.Type = processorType;
            this.IsBluetoothLeProcessor = isBluetoothLeProcessor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayProcessorDeviceDescriptor" /> class.
        /// </summary>
        /// <param name="wirelessRelayProcessorDeviceDescriptor">The wireless relay processor device descriptor.</param>
        /// <param name="isBluetoothLeProcessor">if set to <c>true</c> [is bluetooth le processor].</param>
        /// <exception cref="ArgumentNullException">wirelessRelayProcessorDeviceDescriptor is required.</exception>
        public WirelessRelayProcessorDeviceDescriptor(WirelessRelayProcessorDeviceDescriptor wirelessRelayProcessorDeviceDescriptor, bool isBluetoothLeProcessor = false)
        {
            // A null source is rejected up front because every field is copied from it.
            if (wirelessRelayProcessorDeviceDescriptor == null)
                throw new ArgumentNullException(nameof(wirelessRelayProcessorDeviceDescriptor), $"{nameof(wirelessRelayProcessorDeviceDescriptor)} is required.");

            this.Id = wirelessRelayProcessorDeviceDescriptor.Id;
            this.WirelessRelayBluetoothAddress = wirelessRelayProcessorDeviceDescriptor.WirelessRelayBluetoothAddress;
            this.Side = wirelessRelayProcessorDeviceDescriptor.Side;
            this.Type = wirelessRelayProcessorDeviceDescriptor.Type;
            // The LE flag is taken from the argument, not the source, so copying without the
            // argument always clears it.
            this.IsBluetoothLeProcessor = isBluetoothLeProcessor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WirelessRelayProcessorDeviceDescriptor" /> class.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public WirelessRelayProcessorDeviceDescriptor(MedicalDeviceDescriptor descriptor)
            : base(descriptor)
        {
        }

        /// <summary>
        /// Adds the properties.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        protected override void AddProperties(MedicalDeviceDescriptor descriptor)
        {
            // Side and Type are stored as int to match the GetProperty<int> reads.
            descriptor.Properties[PropertyKeys.Id] = this.Id;
            descriptor.Properties[PropertyKeys.WirelessRelayBluetoothAddress] = this.WirelessRelayBluetoothAddress;
            descriptor.Properties[PropertyKeys.Side] = (int)this.Side;
            descriptor.Properties[PropertyKeys.ProcessorType] = (int)this.Type;
            // Stored as a boxed bool, matching GetProperty<bool> on read.
            descriptor.Properties[PropertyKeys.IsBluetoothLeProcessor] = this.IsBluetoothLeProcessor;
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        protected override void GetProperties(MedicalDeviceDescriptor descriptor)
        {
            this.Id = descriptor.GetProperty<int>(PropertyKeys.Id);
            this.WirelessRelayBluetoothAddress = descriptor.GetProperty<string>(PropertyKeys.WirelessRelayBluetoothAddress);
            this.Side = (Side)descriptor.GetProperty<int>(PropertyKeys.Side);
            this.Type = (ProcessorType)descriptor.GetProperty<int>(PropertyKeys.ProcessorType);
            // A descriptor saved without this key reads back as false, so it is treated as having
            // no Bluetooth support.
            this.IsBluetoothLeProcessor = descriptor.GetProperty<bool>(PropertyKeys.IsBluetoothLeProcessor);
        }

        /// <summary>
        /// Keys of the stored properties.
        /// </summary>
        private static class PropertyKeys
        {
            /// <summary>
            /// Keys 0 to 3 and 10 must stay stable; saved descriptors depend on these numbers.
            /// </summary>
            public const ushort Id = 0;
            public const ushort WirelessRelayBluetoothAddress = 1;
            public const ushort Side = 2;
            public const ushort ProcessorType = 3;
            /// <summary>
            /// Kept apart from the lower keys; any new key must not reuse 0 to 3 or 10.
            /// </summary>
            public const ushort IsBluetoothLeProcessor = 10;
        }
    }
}
