/*
 * Immutable record of one connected coil: id, serial number, revision, an integrated flag and a
 * CoilDeviceDescriptor built from the coil type. Equality and hashing compare serial number,
 * revision, id and descriptor, so two records differing only in Integrated are equal.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Coils
{
    public class ProcessorCoilInformation : IDeviceInformation
    {
        public ProcessorCoilInformation(CoilType type, int coilId, int serialNumber, int revision, bool integrated = false)

        {
            SerialNumber = serialNumber;
            Revision = revision;
            Id = coilId;
            Integrated = integrated;
            // The coil type is kept only inside the descriptor; the Type property reads it back
            // with a cast, which holds because this constructor always creates a
            // CoilDeviceDescriptor.
            DeviceDescriptor = new CoilDeviceDescriptor(type);
        }

        public CoilType Type => ((CoilDeviceDescriptor) DeviceDescriptor).CoilType;
        public int Id { get; }
        public bool Integrated { get; }
        public int SerialNumber { get; }
        public int Revision { get; }
        public IDeviceDescriptor DeviceDescriptor { get; }

        public override bool Equals(object obj)
        {
            var processorCoilInformation = obj as ProcessorCoilInformation;
            if (processorCoilInformation != null)
            {
                return SerialNumber == processorCoilInformation.SerialNumber &&
                       Revision == processorCoilInformation.Revision &&
                       Id == processorCoilInformation.Id &&
                       DeviceDescriptor.Equals(processorCoilInformation.DeviceDescriptor);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Uses the same multiply-and-add scheme as the descriptor over exactly the four values
            // Equals compares, so equal objects get equal hashes.
            var hashCode = -610942583;
            hashCode = hashCode * -2025621529 + SerialNumber.GetHashCode();
            hashCode = hashCode * -2025621529 + Revision.GetHashCode();
            hashCode = hashCode * -2025621529 + Id.GetHashCode();
            hashCode = hashCode * -2025621529 + DeviceDescriptor.GetHashCode();
            return hashCode;
        }
    }
}
