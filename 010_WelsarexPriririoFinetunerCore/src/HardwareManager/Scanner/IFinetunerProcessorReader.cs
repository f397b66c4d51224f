/*
 * Reads a processor by its id synchronously and returns it as an IProcessor, with optional
 * cancellation.
 */
using System.Threading;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
	public interface IFinetunerProcessorReader
	{
		IProcessor Read(int processorId, CancellationToken cancellationToken = default(CancellationToken));
	}
}
