/*
 * Allows data logging for the coil only on a D_Coil_T coil; when the flag is false, the coil type
 * is not examined and nothing throws.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.HardwareDescriptions;

namespace Dradedor.Core.Fitting.Constraints
{
    internal static class ProcessorCoilConstraints
    {
        public static void ValidateDataLoggingForCoil(
            ProcessorCoilDescription processorCoilDescription,
            bool isDataLoggingEnabledForCoil)
        {
            if (isDataLoggingEnabledForCoil)
            {
                if(processorCoilDescription.Type != ProcessorCoilType.D_Coil_T)
                {
                    throw new ArgumentException(
                        $"Processor coil ({processorCoilDescription.Type}) does not support datalogging.");
                }
            }
        }
    }
}
