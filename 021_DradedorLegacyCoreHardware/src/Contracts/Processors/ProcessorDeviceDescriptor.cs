/*
 * Describes a processor device by its ProcessorType, with Type fixed to DeviceType.Processor.
 * Equality and hashing both use these two values, so equal descriptors can serve as the same
 * dictionary key.
 */
using System;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Processors
{
    /// <summary>
    /// Identifies a specific <see cref="ProcessorType"/>
    /// </summary>
    public class ProcessorDeviceDescriptor : IDeviceDescriptor
    {
        public ProcessorDeviceDescriptor(ProcessorType processorType)
        {
            Type = DeviceType.Processor;
            ProcessorType = processorType;
        }

        public DeviceType Type { get; }
        public ProcessorType ProcessorType { get; }

        public override bool Equals(object obj)
        {
            var descriptor = obj as ProcessorDeviceDescriptor;
            if (descriptor == null)
                return false;
            return descriptor.ProcessorType.Equals(ProcessorType) && descriptor.Type == Type;
        }

        /// <summary>
        /// Folds Type and then ProcessorType into a fixed seed with a fixed multiplier, covering
        /// the same values that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -610942583;
            hashCode = hashCode * -2025621529 + Type.GetHashCode();
            hashCode = hashCode * -2025621529 + ProcessorType.GetHashCode();
            return hashCode;
        }
    }
}
