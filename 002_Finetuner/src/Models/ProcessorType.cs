/*
 * Processor types, with None as the zero default.
 */
namespace Finetuner.Models
{
    public enum ProcessorType
    {
        None,
        Opus3,
        Opus4,
        Button3,
    }
}
