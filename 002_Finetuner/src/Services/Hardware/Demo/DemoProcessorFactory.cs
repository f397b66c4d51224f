/*
 * Builds a DemoProcessor and seeds its data. That data holds device information from the
 * arguments, a fixed demo patient name, every listed remote-control command enabled and the side
 * converted with ToProcessorSide. The seeded container is passed to WriteData with a token that is
 * never cancelled before the processor is returned.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Demo;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System.Threading;

namespace Finetuner.Services.Hardware.Demo
{
	public class DemoProcessorFactory : Service, IDemoProcessorFactory
	{
		public IProcessor Create(ProcessorType processorType, int processorId, string processorSerialNumber, Side processorSide)
		{
			// Name and type label stay the same for every requested processor type; only the id
			// string varies.
			var processor = new DemoProcessor("ProcessorOpus4", processorId.ToString());
			processor.ProcessorId = processorId;
			var container = new DataContainer();
			container.Add(new ProcessorDeviceInformation()
			{
				Id = processorId,
				SerialNumber = processorSerialNumber,
				Type = processorType
			});
			container.Add(new ProcessorPatientInformation()
			{
				FirstName = "Demo",
				LastName = "User"
			});
			// Every flag is set to true, so the demo processor offers the whole set of
			// remote-control commands listed here.
			container.Add(new ProcessorEnabledRemoteControlCommands()
			{
				IsExternalControlModuleUsedForUserControls = true,
				IsActivateMicrophoneEnabled = true, IsActivateMicrophoneTelecoilMixEnabled = true,
				IsActivateTelecoilEnabled = true,
				IsSetSensitivityEnabled = true, IsSetVolumeAndSensitivityToDefaultValuesEnabled = true,
				IsSetVolumeEnabled = true, IsSwitchToProgramNo1Enabled = true, IsSwitchToProgramNo2Enabled = true,
				IsSwitchToProgramNo3Enabled = true, IsSwitchToProgramNo4Enabled = true
			});
			container.Add(new ProcessorSideInformation()
			{
				Side = processorSide.ToProcessorSide()
			});

			// write the demo data to the processor's cache
			processor.WriteData(container, new CancellationToken());
			
			return processor;
		}
	}
}
