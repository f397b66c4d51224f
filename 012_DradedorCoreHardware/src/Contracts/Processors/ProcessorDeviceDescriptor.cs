/*
 * Identifies a device as a processor of a given type. Equality and the hash code use both the
 * processor type and the fixed DeviceType.Processor, so two descriptors with the same processor
 * type compare equal.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Core.Hardware.Contracts.Processors
{
    public class ProcessorDeviceDescriptor : IDeviceDescriptor
    {
        public ProcessorDeviceDescriptor(ProcessorType processorType)
        {
            ProcessorType = processorType;
        }

        public DeviceType Type => DeviceType.Processor;

        public ProcessorType ProcessorType { get; }

        public override bool Equals(object obj)
        {
            if (!(obj is ProcessorDeviceDescriptor other))
            {
                return false;
            }

            return other.ProcessorType.Equals(ProcessorType) && other.Type == Type;
        }

        public override int GetHashCode()
        {
            // Folds both fields into a fixed seed and multiplier, which keeps the hash consistent
            // with Equals.
            var hashCode = -610942583;
            hashCode = hashCode * -2025621529 + Type.GetHashCode();
            hashCode = hashCode * -2025621529 + ProcessorType.GetHashCode();
            return hashCode;
        }
    }
}
