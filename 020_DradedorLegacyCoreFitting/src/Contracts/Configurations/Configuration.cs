/*
 * Holds one fitting configuration as an immutable record: hardware description, patient identity,
 * name, numbered programs, optional DCoilT settings, remote control and data logging settings, and
 * modification metadata. The shorter constructor draws a fresh identity with Guid.NewGuid and
 * hands everything to the full constructor. The full constructor runs all checks before any
 * property is set, so a failing check throws and no object is produced. IsUsingEas combines the
 * processor's flag with the kind of fitting map each program holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.Fitting.Constraints;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints;
using Dradedor.Legacy.Core.Utility.Common;

namespace Dradedor.Legacy.Core.Fitting.Contracts.Configurations
{
    public class Configuration
    {
        public Configuration(
            HardwareDescription hardwareDescription,
            Guid patientIdentity,
            string name,
            IReadOnlyDictionary<int, Program> programs,
            Optional<DCoilTConfiguration> dCoilT,
            RemoteControlConfiguration remoteControl,
            DataLoggingConfiguration dataLogging,
            ProductInformation lastModifiedBy,
            DateTime creationTime,
            DateTime lastModificationTime) :
            this(
                Guid.NewGuid(), 
                hardwareDescription, 
                patientIdentity, 
                name, 
                programs, 
                dCoilT,
                remoteControl, 
                dataLogging, 
                lastModifiedBy,
                creationTime, 
                lastModificationTime)
        {
        }

        public Configuration(
            Guid identity, 
            HardwareDescription hardwareDescription, 
            Guid patientIdentity, 
            string name, 
            IReadOnlyDictionary<int, Program> programs,
            Optional<DCoilTConfiguration> dCoilT,
            RemoteControlConfiguration remoteControl, 
            DataLoggingConfiguration dataLogging, 
            ProductInformation lastModifiedBy,
            DateTime creationTime, 
            DateTime lastModificationTime)
        {
            // Three checks run in this order: the hardware description against the programs,
            // remote control and data logging, then the programs alone, then the processor against
            // the programs.
            ConfigurationConstraints.ValidateHardwareDesriptions(hardwareDescription, programs, remoteControl, dataLogging);
            ConfigurationConstraints.ValidatePrograms(programs);
            ProcessorConstraints.ValidatePrograms(hardwareDescription.Processor, programs);
            Identity = identity;
            HardwareDescription = hardwareDescription;
            PatientIdentity = patientIdentity;
            Name = name; 
            // Copying into a new dictionary means later adding or removing entries in the caller's
            // dictionary does not change Programs.
            Programs = programs.ToDictionary(p => p.Key, p => p.Value);
            DCoilT = dCoilT;
            RemoteControl = remoteControl;
            DataLogging = dataLogging;
            LastModifiedBy = lastModifiedBy;
            CreationTime = creationTime;
            LastModificationTime = lastModificationTime;
        }

        public Guid Identity { get; }
        public HardwareDescription HardwareDescription { get; }
        public Guid PatientIdentity { get; }
        public string Name { get; }
        public IReadOnlyDictionary<int, Program> Programs { get; }
        public Optional<DCoilTConfiguration> DCoilT { get; }
        public RemoteControlConfiguration RemoteControl { get; }
        public DataLoggingConfiguration DataLogging { get; }
        public ProductInformation LastModifiedBy { get; }
        public DateTime CreationTime { get; }
        public DateTime LastModificationTime { get; }

        /// <summary>
        /// Both parts must hold: with IsEas true and programs 1 and 2 where only program 2 has an
        /// EasFittingMap, the result is true; with IsEas false it is false whatever the maps are,
        /// and with no programs Any returns false.
        /// </summary>
        public bool IsUsingEas => HardwareDescription.Processor.IsEas && Programs.Values.Any(p => p.FittingMap is EasFittingMap);
    }
}
