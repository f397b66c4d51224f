/*
 * Contract for reading processor logging data by device descriptor strings and for storing parsed
 * and raw logging data for a user, both asynchronous and cancellable.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Finetuner.Services.Hardware.Logging
{
	public interface IProcessorLoggingService
	{
		Task<IEnumerable<Welsarex.Priririo.Finetuner.Core.HardwareManager.Logging.GetProcessorsLoggingDataResponse>> GetLoggingData(IEnumerable<string> processorDeviceDescriptors, CancellationToken cancellationToken = default);

		/// <summary>
		/// The timeout defaults to 1500 and is passed alongside the optional cancellation token.
		/// </summary>
		Task StoreLoggingData(long userId, ProcessorLoggingData processorLoggingData, ProcessorLoggingDataRaw processorLoggingDataRaw, CancellationToken cancellationToken = default, int timeout = 1500);
	}
}
