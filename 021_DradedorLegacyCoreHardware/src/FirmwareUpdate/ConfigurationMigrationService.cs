using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
namespace Dradedor.Legacy.Core.Hardware.FirmwareUpdate
{
    /// <summary>
    /// This service assists in migrating configurations between different firmware and hardware revisions.
    /// It provides migration logic specific to each device type and revision.
    /// </summary>
    public class ConfigurationMigrationService : IConfigurationMigrationService
    {
        /// <summary>
        ///  This registry contains all known migration tasks for various device types. 
        ///  Each device type has a dictionary where each key is a starting firmware version, 
        ///  and the value is a tuple consisting of the target firmware version and a corresponding interface for the migration.
        /// </summary>
        private readonly Dictionary<IDeviceDescriptor, Dictionary<int, (int, IMigrationTask)>> migrationRegistry = new Dictionary<IDeviceDescriptor, Dictionary<int, (int, IMigrationTask)>>();
        /// <summary>
        /// A placeholder migration task that returns the configuration unchanged.
        /// </summary>
        private class ExampleMigrationTask : IMigrationTask
        {
            /// <summary>
            /// Every placeholder step reports no change, so a chain built only from these never
            /// triggers reprogramming of the processor.
            /// </summary>
            public (Configuration, bool) MigrateConfiguration(Configuration currentConfiguration)
            {
                return (currentConfiguration, false);
            }
        }
        /// <summary>
        /// Init migration for coil revision 34 --> 35
        /// </summary>
        private void InitializeCoilMigration()
        {
            // Only one step per source revision fits in this map; adding a second key of the same
            // revision throws.
            var coilMigration = new Dictionary<int, (int, IMigrationTask)>();
            // The descriptor is the registry key, so lookups depend on CoilDeviceDescriptor
            // equality and hashing rather than reference identity.
            migrationRegistry.Add(new CoilDeviceDescriptor(CoilType.HandyImpl), coilMigration);
            // Example migration entry for a coil device
            coilMigration.Add(34, (35, new ExampleMigrationTask()));
        }
        /// <summary>
        /// Init migration for Processor revision 1 --> 2
        /// </summary>
        private void InitializeProcessorMigration()
        {
            var processorMigration = new Dictionary<int, (int, IMigrationTask)>();
            // Lookups match this key through the value equality of ProcessorDeviceDescriptor, so
            // any descriptor with Piccolo2 finds this map.
            migrationRegistry.Add(new ProcessorDeviceDescriptor(ProcessorType.Piccolo2), processorMigration);
            // Example migration entry for a processor
            processorMigration.Add(1, (2, new ExampleMigrationTask()));
        }
        /// <summary>
        /// Initializes the ConfigurationMigrationService by setting up migration pathways for different device types.
        /// </summary>
        public ConfigurationMigrationService()
        {
            // Initialize migration paths for specific devices.
            InitializeCoilMigration();
            // Each initializer adds its own descriptor key, so registering the same device type
            // twice would throw from Dictionary.Add.
            InitializeProcessorMigration();
        }

        /// <summary>
        /// Recursively collects the migration procedure from source to target firmware revisions.
        /// </summary>
        private void GetMigrationProcedure(IDeviceDescriptor device, int sourceRevision, int targetRevision, List<IMigrationTask> migrationProcedure)
        {
            // An unknown device or source revision ends the chain silently and leaves the
            // procedure empty, which means no migration.
            if (migrationRegistry.ContainsKey(device))
            {
                var rev = migrationRegistry[device];
                if (rev.ContainsKey(sourceRevision))
                {
                    var (nextRevision, task) = rev[sourceRevision];
                    // A step that would overshoot the target is not taken, so the chain stops at
                    // the last revision not above the target. Example: steps 1 to 2 and 2 to 3
                    // with target 2 collect only the first step.
                    if (nextRevision <= targetRevision)
                    {
                        migrationProcedure.Add(task);
                        GetMigrationProcedure(device, nextRevision, targetRevision, migrationProcedure);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the input configuration unchanged with false when no step applies; the flag is
        /// true if any single step reported a change.
        /// </summary>
        public (Configuration, bool) MigrateConfiguration(IDeviceDescriptor device, Configuration currentConfiguration, int sourceRevision, int targetRevision)
        {
            var migrationProcedure = new List<IMigrationTask>();
            GetMigrationProcedure(device, sourceRevision, targetRevision, migrationProcedure);
            var remainConfig = currentConfiguration;
            var anyConfigChanged = false;
            foreach (var migrateTask in migrationProcedure)
            {
                // Steps run in chain order, each receiving the output of the one before.
                var (config, configChanged) = migrateTask.MigrateConfiguration(remainConfig);
                remainConfig = config;
                anyConfigChanged |= configChanged;

            }
            return (remainConfig, anyConfigChanged);
        }
    }
}
