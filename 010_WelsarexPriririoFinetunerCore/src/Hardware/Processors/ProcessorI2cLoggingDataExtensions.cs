using System.Threading;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public static class ProcessorI2cLoggingDataExtensions
    {
        /// <summary>
        /// Reads the data logging (normalized and raw) of the Opus 4 processor behind the session.
        /// </summary>
        public static (ProcessorLoggingData Normalized, ProcessorLoggingDataRaw Raw) GetLoggingData(
            this IProcessorI2c processorI2c,
            IProcessorDescriptiveDataKeyStore processorDescriptiveDataKeyStore,
            CancellationToken cancellationToken = default)
        {
            return Examiners.Opus4DataLoggingExaminer.GetLoggingDataFrom(processorI2c, processorDescriptiveDataKeyStore, cancellationToken);
        }
    }
}
