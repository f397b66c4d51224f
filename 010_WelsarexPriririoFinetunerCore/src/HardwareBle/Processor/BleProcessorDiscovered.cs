/*
 * Value object for a processor found over BLE: its Uuid, processor type and side. Equality
 * compares all three fields, so two sightings of the same device are equal and give the same hash,
 * and a set or dictionary treats them as one entry.
 */
using System;
using Arendi.BleLibrary;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    public class BleProcessorDiscovered : IEquatable<BleProcessorDiscovered>
    {
        private readonly Uuid _uuid;
        private readonly ProcessorType _processorType;
        private readonly Side _processorSide;

        public Uuid Uuid => _uuid;

        public ProcessorType ProcessorType => _processorType;

        public Side ProcessorSide => _processorSide;

        public BleProcessorDiscovered(Uuid uuid, ProcessorType processorType, Side processorSide)
        {
            _uuid = uuid;
            _processorType = processorType;
            _processorSide = processorSide;
        }

        public override string ToString()
        {
            return $"Uuid: {Uuid}, ProcessorType: {ProcessorType}, ProcessorSide: {ProcessorSide}";
        }

        public bool Equals(BleProcessorDiscovered other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals is used for the Uuid, so two null Uuids count as equal
            // instead of throwing.
            return Equals(_uuid, other._uuid) && _processorType == other._processorType && _processorSide == other._processorSide;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so a subclass instance never equals a base
            // instance, even with equal fields.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((BleProcessorDiscovered)obj);
        }

        public override int GetHashCode()
        {
            // Inside unchecked the multiplications wrap on overflow instead of throwing under a
            // checked build.
            unchecked
            {
                // Each step multiplies by 199 and then XORs in the next field. For Uuid hash 1,
                // type 2 and side 3: (1*199)^2 = 197, then (197*199)^3 = 39203^3 = 39200.
                var hashCode = _uuid != null ? _uuid.GetHashCode() : 0;
                hashCode = (hashCode * 199) ^ (int)_processorType;
                hashCode = (hashCode * 199) ^ (int)_processorSide;
                return hashCode;
            }
        }
    }
}
