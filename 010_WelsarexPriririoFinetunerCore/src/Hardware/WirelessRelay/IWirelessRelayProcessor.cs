/*
 * Processor reached through a wireless relay: it knows its ProcessorSide and offers remote control
 * and I2C access to that processor.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay
{
    public interface IWirelessRelayProcessor: IProcessor
    {
        ProcessorSide Side { get; }
        IProcessorRemoteControl RemoteControl { get; }
        IProcessorI2c ProcessorI2c { get; }
    }
}
