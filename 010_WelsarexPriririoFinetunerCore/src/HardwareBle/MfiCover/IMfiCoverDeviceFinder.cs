/*
 * Scans for an MfiCover device within the timeout and can skip the device with the given Uuid.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
	using Arendi.BleLibrary;
	using System.Threading;
	using System.Threading.Tasks;

	public interface IMfiCoverDeviceFinder
	{
		Task<MfiCoverScanResult> FindMfiCoverDevice(Uuid ignoreUuid = null,
                int timeout = 3000,
                CancellationToken cancellationToken = default(CancellationToken));
	}
}
