/*
 * IService contract that returns an IProcessorRemoteControl for a given integer processor id.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;

namespace Finetuner.Services.Hardware.Demo
{
    public interface IDemoProcessorRemoteControlFactory : IService
	{
		IProcessorRemoteControl Create(int processorId);
	}
}
