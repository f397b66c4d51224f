using System;
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Hardware.Ports
{
    /// <summary>
    /// The processor technology a port talks to, as the processor type the port reports when the
    /// processor connects.
    /// </summary>
    public sealed class TechnologyID
    {
        private TechnologyID(ProcessorType processorType)
        {
            ProcessorType = processorType;
        }

        public ProcessorType ProcessorType { get; }

        /// <summary>
        /// Takes a processor type of any of the type enums (the app's, the common one); the value
        /// is matched by name, e.g. ButtonProcessor3Me1550.
        /// </summary>
        public static TechnologyID GetFromProcessorType(Enum processorType)
        {
            if (processorType != null && Enum.TryParse(processorType.ToString(), out ProcessorType type) && Enum.IsDefined(typeof(ProcessorType), type))
            {
                return new TechnologyID(type);
            }

            throw new NotSupportedException($"No technology is known for the processor type {processorType}.");
        }

        public override string ToString() => ProcessorType.ToString();
    }
}
