/*
 * Plain result holder for one processor's logging read: the processor descriptor string, parsed
 * and raw logging data, and an exception. Each is a settable property with no checks or change
 * notification.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Logging
{
    public class GetProcessorsLoggingDataResponse
    {
        private string processorDescriptor;

        public string ProcessorDescriptor
        {
            get { return processorDescriptor; }
            set { processorDescriptor = value; }
        }

        private ProcessorLoggingData data;

        public ProcessorLoggingData Data
        {
            get { return data; }
            set { data = value; }
        }

        private ProcessorLoggingDataRaw dataRaw;

        public ProcessorLoggingDataRaw DataRaw
        {
            get { return dataRaw; }
            set { dataRaw = value; }
        }

        /// <summary>
        /// Nothing here ties Exception to the data fields, so a response can carry both or neither.
        /// </summary>
        private Exception exception;

        public Exception Exception
        {
            get { return exception; }
            set { exception = value; }
        }
    }
}
