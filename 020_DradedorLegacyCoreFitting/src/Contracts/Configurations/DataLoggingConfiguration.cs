/*
 * Immutable data logging switches for the processor and the coil, kept together with the hardware
 * description they were checked against. Both checks run in the constructor before assignment, so
 * any instance that exists has passed them.
 */
using Dradedor.Legacy.Core.Fitting.Constraints;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints;

namespace Dradedor.Legacy.Core.Fitting.Contracts.Configurations
{
    public class DataLoggingConfiguration
    {
        /// <summary>
        /// Builds the fitting default with both switches off; it still goes through the same
        /// constructor checks.
        /// </summary>
        public static DataLoggingConfiguration CreateForFitting(HardwareDescription hardwareDescription)
        {
            return new DataLoggingConfiguration(
                hardwareDescription,
                isEnabledForProcessor: false,
                isEnabledForCoil: false);
        }

        public DataLoggingConfiguration(HardwareDescription hardwareDescription, bool isEnabledForProcessor, bool isEnabledForCoil)
        {
            DataLoggingConfigurationConstraints.ValidateParameters(isEnabledForProcessor, isEnabledForCoil);
            // Coil logging is checked against the hardware's ProcessorCoil, so enabling it for a
            // coil the check rejects throws here.
            ProcessorCoilConstraints.ValidateDataLoggingForCoil(hardwareDescription.ProcessorCoil, isEnabledForCoil);
            HardwareDescription = hardwareDescription;
            IsEnabledForProcessor = isEnabledForProcessor;
            IsEnabledForCoil = isEnabledForCoil;
        }

        /// <summary>
        /// Internal, so only this assembly can read the hardware this setting was validated for.
        /// </summary>
        internal HardwareDescription HardwareDescription { get; }
        public bool IsEnabledForProcessor { get; }
        public bool IsEnabledForCoil { get; }
    }
}
