/*
 * Holds the images taken from a processor together with the backup type and the processor's
 * information, stamped with a timestamp.
 */
using System;
using System.Collections.Generic;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup
{
    public class ProcessorBackup
    {
        public ProcessorBackup(IList<Image> images, ProcessorBackupType type, ProcessorInformation processorInformation)
        {
            Images = images;
            // DateTime.Now is local machine time, taken once when this object is created; the
            // images list reference is stored as passed.
            Timestamp = DateTime.Now;
            Type = type;
            ProcessorInformation = processorInformation;
        }

        public ProcessorBackupType Type { get; }
        public ProcessorInformation ProcessorInformation { get; }
        public DateTime Timestamp { get; }
        public IList<Image> Images { get; }
    }
}
