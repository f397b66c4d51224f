/*
 * Builds a concrete Processor for a processor type and id. Opus 3 types get a ProcessorOpus3 built
 * from the id alone. Opus 4 types, including ButtonProcessor3Me1550, get a ProcessorOpus4 that
 * also receives the key store and patient-data extractor given to the factory. Every other type,
 * listed or not, throws NotSupportedException with the type in its message.
 */
using System;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public class ProcessorFactory : Service, IProcessorFactory
    {
        private readonly IProcessorDescriptiveDataKeyStore _descriptiveDataKeyStore;
        private readonly IAsp2PatientDataExtractor _asp2PatientDataExtractor;

        /// <summary>
        /// Both dependencies are optional and stored as given, possibly null; they are only passed
        /// on to ProcessorOpus4, so the ProcessorOpus3 path never uses them.
        /// </summary>
        public ProcessorFactory(IProcessorDescriptiveDataKeyStore descriptiveDataKeyStore = null, IAsp2PatientDataExtractor asp2PatientDataExtractor = null)
        {
            _descriptiveDataKeyStore = descriptiveDataKeyStore;
            _asp2PatientDataExtractor = asp2PatientDataExtractor;
        }

        public Processor Create(ProcessorType processorType, int processorId)
        {
            switch (processorType)
            {
                case ProcessorType.Fsp:
                case ProcessorType.TempoPlusPlus:
                case ProcessorType.ButtonProcessor:
                case ProcessorType.ButtonProcessor2:
                    // These types are named only to reject them explicitly, with the same
                    // exception and message as the default branch.
                    throw new NotSupportedException($"Processor '{processorType}' not supported.");

                case ProcessorType.Opus3:
                case ProcessorType.Opus3Eas:
                    return new ProcessorOpus3(processorId);

                case ProcessorType.Opus4Variant0:
                case ProcessorType.Opus4Variant1:
                case ProcessorType.Opus4Variant2:
                case ProcessorType.Opus4Variant3:
                case ProcessorType.Opus4EasVariant0:
                case ProcessorType.Opus4EasVariant1:
                case ProcessorType.Opus4EasVariant2:
                case ProcessorType.Opus4EasVariant3:
                case ProcessorType.ButtonProcessor3Me1550:
                    return new ProcessorOpus4(processorId, _descriptiveDataKeyStore, _asp2PatientDataExtractor);

                // Catches any value not listed above, including numbers cast into the enum that
                // match no member.
                default:
                    throw new NotSupportedException($"Processor '{processorType}' not supported.");
            }
        }
    }
}
