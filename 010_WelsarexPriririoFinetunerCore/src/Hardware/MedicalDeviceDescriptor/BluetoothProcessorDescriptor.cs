namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

    /// <summary>
    /// Class BluetoothProcessorDescriptor.
    /// </summary>
    /// <seealso cref="BaseMedicalDeviceDescriptorObject" />
    public class BluetoothProcessorDescriptor : BaseMedicalDeviceDescriptorObject
    {
        /// <summary>
        /// Gets the device code.
        /// </summary>
        /// <value>The device code.</value>
        protected override DeviceCode DeviceCode => DeviceCode.BluetoothProcessor;

        /// <summary>
        /// Gets the initializer identifier.
        /// </summary>
        /// <value>The initializer identifier.</value>
        public int Id { get; private set; }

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
        /// Initializes a new instance of the <see cref="BluetoothProcessorDescriptor"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="side">The side.</param>
        /// <param name="processorType">Type of the processor.</param>
        public BluetoothProcessorDescriptor(int id, Side side, ProcessorType processorType)
        {
            // This constructor leaves the descriptor unsaved; nothing here writes the values into
            // a property set.
            this.Id = id;
            this.Side = side;
            this.Type = processorType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BluetoothProcessorDescriptor" /> class.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public BluetoothProcessorDescriptor(MedicalDeviceDescriptor descriptor)
            : base(descriptor)
        {
        }

        /// <summary>
        /// Adds the properties.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        protected override void AddProperties(MedicalDeviceDescriptor descriptor)
        {
            // Enums are stored as int, because GetProperties reads them back with GetProperty<int>
            // and a boxed enum would not match that type test.
            descriptor.Properties[PropertyKeys.Id] = this.Id;
            descriptor.Properties[PropertyKeys.Side] = (int)this.Side;
            descriptor.Properties[PropertyKeys.ProcessorType] = (int)this.Type;
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        protected override void GetProperties(MedicalDeviceDescriptor descriptor)
        {
            // A missing key or a value of another type reads back as default, so an absent Id
            // gives 0 and an absent Side or Type gives the enum member with value 0.
            this.Id = descriptor.GetProperty<int>(PropertyKeys.Id);
            this.Side = (Side)descriptor.GetProperty<int>(PropertyKeys.Side);
            this.Type = (ProcessorType)descriptor.GetProperty<int>(PropertyKeys.ProcessorType);
        }

        /// <summary>
        /// Keys of the stored properties.
        /// </summary>
        private static class PropertyKeys
        {
            /// <summary>
            /// These keys are the on-disk identity of each value; renumbering them makes saved
            /// descriptors read back as defaults.
            /// </summary>
            public const ushort Id = 0;
            public const ushort Side = 1;
            public const ushort ProcessorType = 2;
        }
    }
}
