/*
 * Holds, for each device descriptor, a chain of migration steps keyed by source revision; each
 * step names the revision it reaches and the task that gets a configuration there.
 * MigrateConfiguration first collects the chain from the source toward the target. It then runs
 * those tasks in order, passing each returned configuration to the next, and reports whether any
 * task changed something. The registry is filled in the constructor and only read afterwards.
 */
using System.Collections.Generic;

using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Hardware.Contracts.Coils;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    /// <summary>
    /// Collection of migrations developed for several combination of sourceRevision - targetRevision combinations available.
    /// </summary>
    internal class ConfigurationMigrationService : IConfigurationMigrationService
    {
        /// <summary>
        /// Per device: source revision -&gt; (destination revision, task). Dictionary keys allow
        /// one step per source revision, and adding a duplicate throws.
        /// </summary>
        private readonly Dictionary<IDeviceDescriptor, Dictionary<int, (int, IMigrationTask)>> migrationRegistry = new Dictionary<IDeviceDescriptor, Dictionary<int, (int, IMigrationTask)>>();

        public ConfigurationMigrationService()
        {
            InitializeCoilMigration();
            InitializeProcessorMigration();
        }

        private void InitializeCoilMigration()
        {
            var coilMigrationCollection = new Dictionary<int, (int, IMigrationTask)>();
            migrationRegistry.Add(new CoilDeviceDescriptor(Dradedor.Core.CommonTypes.ProcessorCoilType.MagicCoilOnTheRun), coilMigrationCollection);
            coilMigrationCollection.Add(34, (35, new ExampleMigrationTask())); // Dummy
        }

        private void InitializeProcessorMigration()
        {
            var processorMigrationCollection = new Dictionary<int, (int, IMigrationTask)>();
            migrationRegistry.Add(new ProcessorDeviceDescriptor(Dradedor.Core.CommonTypes.ProcessorType.Magic2), processorMigrationCollection);
            processorMigrationCollection.Add(1, (2, new ExampleMigrationTask())); // Dummy
        }

        /// <summary>
        /// Collects the chain recursively into migrationProcedure. For the coil step 34 -&gt; 35,
        /// source 34 with target 35 adds the task, recurses at 35, finds no entry and stops; with
        /// target 34 nothing is added.
        /// </summary>
        private void GetMigrationProcedure(IDeviceDescriptor device, int sourceRevision, int targetRevision, List<IMigrationTask> migrationProcedure)
        {
            if (this.migrationRegistry.ContainsKey(device))
            {
                var migrationCollection = this.migrationRegistry[device];
                if (migrationCollection.ContainsKey(sourceRevision))
                {
                    var (destinationRevision, migrationTask) = migrationCollection[sourceRevision];
                    // A step is taken only when it does not overshoot the target.
                    if (destinationRevision <= targetRevision)
                    {
                        migrationProcedure.Add(migrationTask);
                        this.GetMigrationProcedure(device, destinationRevision, targetRevision, migrationProcedure);
                    }
                }
            }
        }

        /// <inheritdoc/>
        public (Configuration configuration, bool didMigrate) MigrateConfiguration(IDeviceDescriptor device, Configuration currentConfiguration, int sourceRevision, int targetRevision)
        {
            var migrationTasks = new List<IMigrationTask>();
            this.GetMigrationProcedure(device, sourceRevision, targetRevision, migrationTasks);
            var configuration = currentConfiguration;
            var didMigrate = false;

            foreach (var task in migrationTasks)
            {
                (configuration, var doesMigrate) = task.MigrateConfiguration(configuration);
                // Stays true once any task reports a change; an empty chain returns the input
                // unchanged with false.
                didMigrate |= doesMigrate;
            }

            return (configuration, didMigrate);
        }

        private class ExampleMigrationTask : IMigrationTask
        {
            /// <inheritdoc/>
            public (Configuration configuration, bool didMigrate) MigrateConfiguration(Configuration currentConfiguration)
            {
                // Leaves the configuration as it is and reports no change.
                return (currentConfiguration, false);
            }
        }
    }
}
