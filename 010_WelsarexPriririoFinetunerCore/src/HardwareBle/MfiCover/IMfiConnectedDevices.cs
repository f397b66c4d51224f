/*
 * Lists the currently connected Mfi devices asynchronously, with a default timeout of 5000 and
 * cancellation.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;

	public interface IMfiConnectedDevices
	{
		Task<IEnumerable<ConnectedMfiDevice>> GetConnectedMfiDevices(
			int timeout = 5000,
			CancellationToken cancellationToken = default(CancellationToken));
	}
}
