/*
 * Holds a processor found in a Bluetooth LE scan as an immutable value of Uuid, processor type and
 * side, all set by the constructor. Equality and the hash code both use these three values, so
 * instances can be deduplicated or used as hash keys.
 */
using System;
using Arendi.BleLibrary;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe
{
    public class BleProcessorDiscovered : IEquatable<BleProcessorDiscovered>
    {
        /// <summary>
        /// Unique identifier for the scanned BLE processor
        /// </summary>
        public Uuid Uuid { get; }

        /// <summary>
        /// The processor type of the BLE processor
        /// </summary>
        public ProcessorType ProcessorType { get; }

        /// <summary>
        /// Which side does this processor support
        /// </summary>
        public Side ProcessorSide { get; }

        public BleProcessorDiscovered(Uuid uuid, ProcessorType processorType, Side processorSide)
        {
            Uuid = uuid;
            ProcessorType = processorType;
            ProcessorSide = processorSide;
        }

        #region ToString
        public override string ToString()
        {
            return $"[{nameof(BleProcessorDiscovered)}] {nameof(Uuid)}:{Uuid}, {nameof(ProcessorType)}: {ProcessorType}, {nameof(ProcessorSide)}:{ProcessorSide}";
        }
        #endregion

        #region IEquatable

        public bool Equals(BleProcessorDiscovered other)
        {
            if (other is null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals treats two null Uuids as equal and otherwise calls the
            // Uuid's own Equals.
            return Equals(Uuid, other.Uuid)
                   && ProcessorType == other.ProcessorType
                   && ProcessorSide == other.ProcessorSide;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requiring the exact runtime type means a derived instance never equals a base one,
            // which keeps the comparison symmetric.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((BleProcessorDiscovered) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (Uuid != null ? Uuid.GetHashCode() : 0);
                // Multiplying by 397 before each XOR keeps earlier fields from cancelling later
                // ones, and unchecked lets the product wrap instead of throwing.
                hashCode = (hashCode * 397) ^ (int) ProcessorType;
                // The cast to byte keeps only the side's low eight bits, but equal instances still
                // hash alike.
                hashCode = (hashCode * 397) ^ (byte) ProcessorSide;
                return hashCode;
            }
        }
        #endregion
    }
}
