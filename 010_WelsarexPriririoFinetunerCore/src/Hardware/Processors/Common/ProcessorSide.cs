/*
 * Processor side choice, with Undefined as the zero default and Both as a separate value.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common
{
    public enum ProcessorSide
    {
        Undefined,
        Left,
        Right,
        Both
    }
}
