/*
 * IService contract that builds an IProcessor from a processor type, numeric id, serial number
 * string and side.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Finetuner.Services.Hardware.Demo
{
    public interface IDemoProcessorFactory : IService
	{
		IProcessor Create(ProcessorType processorType, int processorId, string processorSerialNumber, Side processorSide);
	}
}
