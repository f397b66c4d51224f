using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Utility.Common;
using System;

namespace Dradedor.Legacy.Core.Fitting.HardwareDescriptions.Constraints
{
    internal static class ProcessorCoilConstraints
    {
        /// <summary>
        /// Data logging is allowed only with a DCoilT coil. If logging is off, nothing is checked,
        /// even when the coil is absent.
        /// </summary>
        public static void ValidateDataLoggingForCoil(
            Optional<ProcessorCoilDescription> processorCoilDescription,
            bool isDataLoggingEnabledForCoil)
        {
            // Exception messages are not localized because we do not expect that they will be presented to user.

            if (isDataLoggingEnabledForCoil)
            {
                if (processorCoilDescription.HasValue)
                {
                    if (processorCoilDescription.Value.Type != CoilType.DCoilT)
                    {
                        throw new ArgumentException(
                            $"Processor coil ({processorCoilDescription.Value.Type}) does not support datalogging.");
                    }
                }
                else
                {
                    // Descriptions made with CreateForFitting have no coil, so they always reach
                    // this branch when logging is on.
                    throw new ArgumentException("Processor coil does not exist, therefore coil datalogging is not possible.");
                }
            }
        }
    }
}
