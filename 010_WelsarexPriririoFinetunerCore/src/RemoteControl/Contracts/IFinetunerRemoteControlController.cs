/*
 * Extends the remote control view model with setting and clearing the active processors; the
 * refresh interval defaults to 3000 from Constants, and the controller is disposable.
 */
namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

	public interface IFinetunerRemoteControlController : IFinetunerRemoteControlViewModel, IDisposable
	{
		Task SetActiveProcessorsAsync(IEnumerable<ProcessorData> processors, Configuration configuration, int processorAutoRefreshInterval = Constants.DefaultProcessorAutoRefreshInterval);

		Task UnsetActiveProcessorsAsync();
	}
}
