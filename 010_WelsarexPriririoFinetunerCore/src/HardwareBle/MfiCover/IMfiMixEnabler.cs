/*
 * Switches mixing on or off for the device with the given Uuid, asynchronously, with timeout and
 * cancellation.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
	using Arendi.BleLibrary;
	using System.Threading;
	using System.Threading.Tasks;

	public interface IMfiMixEnabler
	{
		Task EnableMix(Uuid uuid, bool enable,
			int timeout = 5000,
			CancellationToken cancellationToken = default(CancellationToken));
	}
}
