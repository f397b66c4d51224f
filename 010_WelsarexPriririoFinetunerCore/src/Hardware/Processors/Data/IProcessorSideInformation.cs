/*
 * Cloneable data model that holds only the ProcessorSide assigned to a processor.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    public interface IProcessorSideInformation : IData, Welsarex.Core.ICloneable<IData>
    {
        ProcessorSide Side { get; set; }
    }
}
