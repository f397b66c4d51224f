/*
 * Holds a processor's identity and version data: type, serial number, hardware revision and DSP
 * firmware version, with the type kept inside a ProcessorDeviceDescriptor. Equality covers all
 * four values, and the revision and firmware version can be changed afterwards through the two
 * update methods.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    public class ProcessorInformation : IDeviceInformation
    {
        public ProcessorInformation(ProcessorType type, int serialNumber, int revisionNumber, int dspFirmwareVersion)
        {
            SerialNumber = serialNumber;
            Revision = revisionNumber;
            DspFirmwareVersion = dspFirmwareVersion;
            DeviceDescriptor = new ProcessorDeviceDescriptor(type);
        }

        /// <summary>
        /// The cast always succeeds because the constructor is the only place DeviceDescriptor is
        /// set, and it sets a ProcessorDeviceDescriptor.
        /// </summary>
        public ProcessorType Type => ((ProcessorDeviceDescriptor) DeviceDescriptor).ProcessorType;

        public int SerialNumber { get; }

        public int Revision { get; private set; }

        public int DspFirmwareVersion { get; private set; }

        public IDeviceDescriptor DeviceDescriptor { get; }

        public override bool Equals(object obj)
        {
            var other = obj as ProcessorInformation;
            if (other != null)
            {
                return SerialNumber == other.SerialNumber &&
                       Revision == other.Revision &&
                       DspFirmwareVersion == other.DspFirmwareVersion &&
                       DeviceDescriptor.Equals(other.DeviceDescriptor);
            }

            return false;
        }

        /// <summary>
        /// Revision and DspFirmwareVersion feed into the hash and are mutable, so an instance's
        /// hash changes after UpdateDeviceRevision or UpdateDspFirmwareVersion.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -610942583;
            hashCode = hashCode * -2025621529 + SerialNumber.GetHashCode();
            hashCode = hashCode * -2025621529 + Revision.GetHashCode();
            hashCode = hashCode * -2025621529 + DspFirmwareVersion.GetHashCode();
            hashCode = hashCode * -2025621529 + DeviceDescriptor.GetHashCode();
            return hashCode;
        }

        public void UpdateDspFirmwareVersion(int dspFirmwareVersion)
        {
            DspFirmwareVersion = dspFirmwareVersion;
        }

        public void UpdateDeviceRevision(int deviceRevision)
        {
            Revision = deviceRevision;
        }
    }
}
