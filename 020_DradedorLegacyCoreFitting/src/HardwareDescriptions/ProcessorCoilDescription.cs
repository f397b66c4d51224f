/*
 * Wraps a coil type and rejects, in the internal constructor, any type for which
 * IsProcessorCoilType is false. HardwareDescription creates one only through
 * CreateForConfiguration.
 */
using Dradedor.Legacy.Core.CommonTypes;
using System;

namespace Dradedor.Legacy.Core.Fitting.HardwareDescriptions
{
    public class ProcessorCoilDescription
    {
        internal ProcessorCoilDescription(CoilType type)
        {
            if (!type.IsProcessorCoilType())
            {
                throw new ArgumentOutOfRangeException(nameof(type), $"Not a processor coil: {type}");
            }

            Type = type;
        }

        public CoilType Type { get; }
    }
}
