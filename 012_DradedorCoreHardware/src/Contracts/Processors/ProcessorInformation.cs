/*
 * Holds the identity and version data of one processor. The type is stored inside a
 * ProcessorDeviceDescriptor, and the Type property casts it back. Equality covers the serial
 * number, revision, DSP firmware version and descriptor. Revision and DspFirmwareVersion can
 * change after construction through the internal update methods, which also changes Equals and
 * GetHashCode results. An instance must therefore not be updated while it is a key in a hashed
 * collection.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// Provides read-only access to information about a processor.
    /// </summary>
    public class ProcessorInformation : IDeviceInformation
    {
        public ProcessorInformation(
            ProcessorType type,
            int serialNumber,
            int revisionNumber,
            int dspFirmwareVersion)
        {
            SerialNumber = serialNumber;
            Revision = revisionNumber;
            DspFirmwareVersion = dspFirmwareVersion;
            // The Type property's cast depends on this always being a ProcessorDeviceDescriptor.
            DeviceDescriptor = new ProcessorDeviceDescriptor(type);
        }

        /// <summary>
        /// Gets the processor type.
        /// </summary>
        public ProcessorType Type => ((ProcessorDeviceDescriptor)DeviceDescriptor).ProcessorType;

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        public int SerialNumber { get; }

        /// <summary>
        /// Gets the processor revision.
        /// </summary>
        public int Revision { get; private set; }

        /// <summary>
        /// Gets the DSP firmware version.
        /// </summary>
        public int DspFirmwareVersion { get; private set; }

        public IDeviceDescriptor DeviceDescriptor { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is ProcessorInformation other))
            {
                return false;
            }

            // Descriptor equality here comes down to comparing the processor types.
            return other.SerialNumber == this.SerialNumber
                && other.Revision == this.Revision
                && other.DspFirmwareVersion == DspFirmwareVersion
                && DeviceDescriptor.Equals(other.DeviceDescriptor);
        }

        public override int GetHashCode()
        {
            // Uses the same seed and multiplier pattern as ProcessorDeviceDescriptor, over every
            // field that Equals compares.
            var hashCode = -610942583;
            hashCode = hashCode * -2025621529 + SerialNumber.GetHashCode();
            hashCode = hashCode * -2025621529 + Revision.GetHashCode();
            hashCode = hashCode * -2025621529 + DspFirmwareVersion.GetHashCode();
            hashCode = hashCode * -2025621529 + DeviceDescriptor.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Changes the hash code of an existing instance.
        /// </summary>
        internal void UpdateDspFirmwareVersion(int dspFirmwareVersion)
        {
            DspFirmwareVersion = dspFirmwareVersion;
        }

        /// <summary>
        /// Changes the hash code of an existing instance, as UpdateDspFirmwareVersion does.
        /// </summary>
        internal void UpdateDeviceRevision(int deviceRevision)
        {
            Revision = deviceRevision;
        }
    }
}
