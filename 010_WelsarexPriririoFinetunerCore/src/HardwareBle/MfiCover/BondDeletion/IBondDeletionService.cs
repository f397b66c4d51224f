/*
 * Removes the BLE bond for the device with the given Uuid, asynchronously, with a default timeout
 * of 1500 and cancellation.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.BondDeletion
{
	using Arendi.BleLibrary;
	using System.Threading;
	using System.Threading.Tasks;

	public interface IBondDeletionService
	{
		Task DeleteBondAsync(Uuid uuid, int timeout = 1500, CancellationToken cancellationToken = default(CancellationToken));
	}
}
