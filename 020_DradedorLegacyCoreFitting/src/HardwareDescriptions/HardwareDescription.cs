/*
 * Bundles the processor, optional processor coil, implant and electrode array descriptions built
 * from raw types and serials. The factory decides the coil: CreateForConfiguration always includes
 * one, and CreateForFitting always leaves it empty. The private constructor builds each part, so
 * an unsupported type, an unmappable required implant serial or a non-processor coil in any part
 * stops creation with that part's exception. Equals compares the parts by type and serial values
 * rather than by reference.
 */
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Utility.Common;
using System;

namespace Dradedor.Legacy.Core.Fitting.HardwareDescriptions
{
    public sealed class HardwareDescription : IEquatable<HardwareDescription>
    {
        public static HardwareDescription CreateForConfiguration(
            ProcessorType processorType,
            string processorSerial,
            CoilType coilType,
            ImplantType implantType,
            string implantProductSerial,
            ElectrodeArrayType electrodeArrayType)
        {
            // The coil type is always supplied here, so the ProcessorCoilDescription constructor
            // runs and can reject a coil that is not a processor coil.
            return new HardwareDescription(
                processorType, processorSerial, coilType, implantType, implantProductSerial, electrodeArrayType);
        }

        public static HardwareDescription CreateForFitting(
            ProcessorType processorType,
            string processorSerial,
            ImplantType implantType,
            string implantProductSerial,
            ElectrodeArrayType electrodeArrayType)
        {
            // Passing null for the coil leaves ProcessorCoil empty, and no coil type check
            // happens.
            return new HardwareDescription(
                processorType, processorSerial, null, implantType, implantProductSerial, electrodeArrayType);
        }

        /// <summary>
        /// Parts are built in this order: processor, coil, implant, electrode array. When several
        /// inputs are bad, the first of these to throw determines the exception the caller sees.
        /// </summary>
        private HardwareDescription(
            ProcessorType processorType,
            string processorSerial,
            CoilType? coilType,
            ImplantType implantType,
            string implantProductSerial,
            ElectrodeArrayType electrodeArrayType)
        {
            Processor = new ProcessorDescription(processorType, processorSerial);
            // The cast wraps the description in an Optional so that both branches of the
            // conditional have the same type.
            ProcessorCoil = coilType.HasValue
                ? (Optional<ProcessorCoilDescription>)new ProcessorCoilDescription(coilType.Value)
                : Optional<ProcessorCoilDescription>.Empty;
            Implant = new ImplantDescription(implantType, implantProductSerial);
            ElectrodeArray = new ElectrodeArrayDescription(electrodeArrayType);
        }

        public ProcessorDescription Processor { get; }

        public Optional<ProcessorCoilDescription> ProcessorCoil { get; }

        public ImplantDescription Implant { get; }

        public ElectrodeArrayDescription ElectrodeArray { get; }

        /// <summary>
        /// Compares processor type and serial, coil type, implant type and physical serial, and
        /// electrode array type. Implant product serial text is not compared, so two product
        /// serials that map to the same physical number count as equal.
        /// </summary>
        public bool Equals(HardwareDescription otherDescription)
        {
            // A null argument is never equal.
            if (otherDescription == null)
            {
                return false;
            }

            if (Processor.Type != otherDescription.Processor.Type ||
                Processor.SerialNumber != otherDescription.Processor.SerialNumber)
            {
                return false;
            }

            // GetValueOrDefault(null) with ?. turns an absent coil into a null type. Two
            // descriptions without a coil are equal, and a coil against no coil is unequal.
            if (ProcessorCoil.GetValueOrDefault(null)?.Type !=
                otherDescription.ProcessorCoil.GetValueOrDefault(null)?.Type)
            {
                return false;
            }

            if (Implant.Type != otherDescription.Implant.Type ||
                Implant.PhysicalSerialNumber != otherDescription.Implant.PhysicalSerialNumber)
            {
                return false;
            }

            if (ElectrodeArray.Type != otherDescription.ElectrodeArray.Type)
            {
                return false;
            }

            return true;
        }
    }
}
