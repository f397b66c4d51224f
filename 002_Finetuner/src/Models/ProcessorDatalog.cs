/*
 * Plain record of one raw datalog block read from a processor, tagged with user, timestamp,
 * processor identity, revision, firmware version, configuration time and enabled programs.
 * Settings stores lists of these as JSON in the secure store.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;

namespace Finetuner.Models
{
    public class ProcessorDatalog
    {
        public DateTime Timestamp { get; set; }
        public long UserId { get; set; }
        public Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ProcessorType ProcessorType { get; set; }
        public int ProcessorSerialNumber { get; set; }
        public int ProcessorId { get; set; }
        public byte ProcessorRevision { get; set; }
        public DateTime ProcessorConfigurationModificationTimestamp { get; set; }
        public bool[] ProcessorEnabledPrograms { get; set; }
        public int DspFirmwareVersion { get; set; }
        public byte[] DatalogBlock { get; set; }
    }
}
