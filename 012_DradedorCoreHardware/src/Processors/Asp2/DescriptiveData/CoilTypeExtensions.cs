/*
 * Translates coil types between the descriptive-data enum CoilType and two device-side enums,
 * ProcessorCoilType and HardwareInterfaceCoilType. CoilType holds both families, so each
 * conversion maps only its own family: the two DCoil values to and from processor types, and the
 * four Ecb and Dib2 values to and from hardware interface types. Any other value throws
 * ArgumentOutOfRangeException, naming the type parameter and the value.
 */
using System;
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal static class CoilTypeExtensions
    {
        /// <summary>
        /// Example: CoilType.EcbCoil.ConvertToProcessorCoilType() throws, because EcbCoil belongs
        /// to the hardware interface family.
        /// </summary>
        public static ProcessorCoilType ConvertToProcessorCoilType(this CoilType type)
        {
            switch (type)
            {
                case CoilType.DCoil: return ProcessorCoilType.DCoil;
                case CoilType.DCoilT: return ProcessorCoilType.DCoilT;
                default: throw new ArgumentOutOfRangeException("type", type, "Coil type in descriptive data cannot be used as processor coil type.");
            }
        }

        public static CoilType ConvertToDescriptiveCoilType(this ProcessorCoilType type)
        {
            switch (type)
            {
                case ProcessorCoilType.DCoil: return CoilType.DCoil;
                case ProcessorCoilType.DCoilT: return CoilType.DCoilT;
                default: throw new ArgumentOutOfRangeException("type", type, "Processor coil type cannot be used in descriptive data.");
            }
        }

        /// <summary>
        /// This is the inverse of ConvertToDescriptiveCoilType for HardwareInterfaceCoilType. Both
        /// switches list the same four pairs, so a value added to one must also be added to the
        /// other to keep round trips working.
        /// </summary>
        public static HardwareInterfaceCoilType ConvertToHardwareInterfaceCoilType(this CoilType type)
        {
            switch (type)
            {
                case CoilType.EcbCoil: return HardwareInterfaceCoilType.EcbCoil;
                case CoilType.EcbXCoil: return HardwareInterfaceCoilType.EcbXCoil;
                case CoilType.Dib2Coil: return HardwareInterfaceCoilType.Dib2Coil;
                case CoilType.Dib2I100Coil: return HardwareInterfaceCoilType.Dib2I100Coil;
                default: throw new ArgumentOutOfRangeException("type", type, "Coil type in descriptive data cannot be used as hardware interface coil type.");
            }
        }

        public static CoilType ConvertToDescriptiveCoilType(this HardwareInterfaceCoilType type)
        {
            switch (type)
            {
                case HardwareInterfaceCoilType.Dib2Coil: return CoilType.Dib2Coil;
                case HardwareInterfaceCoilType.Dib2I100Coil: return CoilType.Dib2I100Coil;
                case HardwareInterfaceCoilType.EcbCoil: return CoilType.EcbCoil;
                case HardwareInterfaceCoilType.EcbXCoil: return CoilType.EcbXCoil;
                default: throw new ArgumentOutOfRangeException("type", type, "Hardware interface coil type cannot be used in descriptive data.");
            }
        }
    }
}
