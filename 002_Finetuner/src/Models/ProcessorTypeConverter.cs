/*
 * Extension methods that translate processor and device type enums between the core hardware
 * library, the local three-family ProcessorType and the backend model. FromCoreProcessorType
 * collapses each hardware variant into its family, and ToBackendMedicalDeviceType turns a device
 * kind plus family into the backend device type. Chained, Opus4EasVariant2 becomes Opus4 and then,
 * for a hearing processor, Rondo. Any value without a case throws ArgumentException, so new enum
 * members must be added to these switches.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using BackendModel = Welsarex.Asgard.Backend.Models.Common;

namespace Finetuner.Models
{
    public static class ProcessorTypeConverter
    {
        /// <summary>
        /// The processor type matters only for a hearing processor; an implant maps to
        /// HearingImplant whatever family is passed.
        /// </summary>
        public static BackendModel.MedicalDeviceType ToBackendMedicalDeviceType(this MedicalDeviceType deviceType, ProcessorType processorType)
        {
            switch (deviceType)
            {
                case MedicalDeviceType.HearingImplant:
                    return BackendModel.MedicalDeviceType.HearingImplant;

                case MedicalDeviceType.HearingProcessor:
                    // Backend names differ from family names: Opus3 maps to Sonnet, Opus4 to Rondo
                    // and Button3 to Rondo3.
                    switch (processorType)
                    {
                        case ProcessorType.Opus3:
                            return BackendModel.MedicalDeviceType.Sonnet;
                        case ProcessorType.Opus4:
                            return BackendModel.MedicalDeviceType.Rondo;
                        case ProcessorType.Button3:
                            return BackendModel.MedicalDeviceType.Rondo3;
                        default:
                            throw new ArgumentException(nameof(processorType), $"Processor type {processorType} not supported.");
                    }

                default:
                    throw new ArgumentException(nameof(deviceType), $"Device type {deviceType} not supported.");
            }
        }

        public static ProcessorType FromCoreProcessorType(this Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType processorType)
        {
            switch (processorType)
            {
                // Each family absorbs its variants: the Eas build of Opus3, eight Opus4 variants
                // (plain and Eas, numbered 0 to 3) and four button processor model numbers.
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus3:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus3Eas:
                    return ProcessorType.Opus3;

                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus4Variant0:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus4Variant1:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus4Variant2:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus4Variant3:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus4EasVariant0:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus4EasVariant1:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus4EasVariant2:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.Opus4EasVariant3:
                    return ProcessorType.Opus4;

                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.ButtonProcessor3Me1550:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.ButtonProcessor3Me1551:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.ButtonProcessor3Me1552:
                case Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType.ButtonProcessor3Me1553:
                    return ProcessorType.Button3;

                // Any core type not listed above reaches this throw.
                default:
                    throw new ArgumentException(nameof(processorType), $"Processor type {processorType} not supported.");
            }
        }
    }
}
