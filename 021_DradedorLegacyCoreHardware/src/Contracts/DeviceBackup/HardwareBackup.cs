/*
 * Pairs a processor backup with optional information on the coil in use, under a Guid identity.
 * The two shorter constructors generate a fresh Guid, and the one without coil information passes
 * null.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Hardware.Contracts.Patients;

namespace Dradedor.Legacy.Core.Hardware.Contracts.DeviceBackup
{
    public class HardwareBackup
    {
        public HardwareBackup(ProcessorBackup processorBackup) : this(Guid.NewGuid(), processorBackup, null)
        {
        }

        public HardwareBackup(ProcessorBackup processorBackup, ProcessorCoilInformation coilInformation) : this(Guid.NewGuid(), processorBackup, coilInformation)
        {
        }

        public HardwareBackup(Guid identity, ProcessorBackup processorBackup, ProcessorCoilInformation processorCoilInformation)
        {
            Identity = identity;
            ProcessorBackup = processorBackup;
            // The possibly null coil information is assigned to an Optional-typed property through
            // a conversion from the plain type.
            ProcessorCoilInformation = processorCoilInformation;
        }

        public Guid Identity { get;  }
        public ProcessorBackup ProcessorBackup { get; }
        public Optional<ProcessorCoilInformation> ProcessorCoilInformation { get; }
    }
}
