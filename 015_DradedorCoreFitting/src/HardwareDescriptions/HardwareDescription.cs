/*
 * Groups the processor, coil, implant and electrode array descriptions of one device setup. Each
 * is built from raw type and serial values in the constructor. Two setups are compared by type and
 * serial fields only.
 */
using System;
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Fitting.HardwareDescriptions
{
    public sealed class HardwareDescription : IEquatable<HardwareDescription>
    {
        public HardwareDescription(ProcessorType processorType, string processorSerial,
            ProcessorCoilType processorCoilType, ImplantType implantType, string implantProductSerial,
            ElectrodeArrayType electrodeArrayType)
        {
            // Components are built in this order, so the processor's table check runs before the
            // implant's serial number and key checks.
            Processor = new ProcessorDescription(processorType, processorSerial);
            ProcessorCoil = new ProcessorCoilDescription(processorCoilType);
            Implant = new ImplantDescription(implantType, implantProductSerial);
            ElectrodeArray = new ElectrodeArrayDescription(electrodeArrayType);
        }

        public ProcessorDescription Processor { get; }
        public ProcessorCoilDescription ProcessorCoil { get; }
        public ImplantDescription Implant { get; }
        public ElectrodeArrayDescription ElectrodeArray { get; }

        /// <summary>
        /// Compares only the types and the two serial numbers. Channel counts, current steps and
        /// other derived values follow from the types, so they are not compared. Serial strings use
        /// string equality, which is ordinal and case-sensitive, and two null serials count as
        /// equal.
        /// </summary>
        public bool Equals(HardwareDescription other)
        {
            if (other == null)
                return false;

            if (Processor.Type != other.Processor.Type || Processor.SerialNumber != other.Processor.SerialNumber)
                return false;

            if (ProcessorCoil.Type != other.ProcessorCoil.Type)
                return false;

            if (Implant.Type != other.Implant.Type || Implant.ProductSerialNumber != other.Implant.ProductSerialNumber)
                return false;

            if (ElectrodeArray.Type != other.ElectrodeArray.Type)
                return false;

            return true;
        }
    }
}
