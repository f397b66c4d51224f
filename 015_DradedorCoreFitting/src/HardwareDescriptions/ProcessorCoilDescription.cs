/*
 * Wraps a processor coil type. The constructor stores the given type without any lookup or
 * validation.
 */
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Fitting.HardwareDescriptions
{
    public class ProcessorCoilDescription
    {
        internal ProcessorCoilDescription(ProcessorCoilType type)
        {
            Type = type;
        }

        public ProcessorCoilType Type { get; }
    }
}
