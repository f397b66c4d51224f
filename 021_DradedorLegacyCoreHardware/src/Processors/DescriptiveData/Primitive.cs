namespace Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData
{
    /// <summary>
    /// Represents a value which knows its version. This value can safely be null.
    /// </summary>
    public class Primitive
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Primitive"/> class.
        /// </summary>
        /// <param name="value">Value to store.</param>
        /// <param name="version">Version of the value.</param>
        public Primitive(object value, byte version)
        {
            // Version is written as one byte ahead of each value. Only the exact types listed in
            // the serializer's TypeCode map can be written.
            this.Value = value;
            this.Version = version;
        }

        /// <summary>
        /// Gets the wrapped value. Can safely be null.
        /// </summary>
        public object Value { get; }

        /// <summary>
        /// Gets the version of the value.
        /// </summary>
        public byte Version { get; }
    }
}
