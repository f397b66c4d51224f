/*
 * Returns the demo remote control that DemoProcessorRemoteControl.GetInstance gives for a
 * processor id.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Demo;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;

namespace Finetuner.Services.Hardware.Demo
{
	public class DemoProcessorRemoteControlFactory : Service, IDemoProcessorRemoteControlFactory
	{
		public IProcessorRemoteControl Create(int processorId)
		{
			return DemoProcessorRemoteControl.GetInstance(processorId);
		}
	}
}
