using Welsarex.Core;
using System.Threading;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.FirmwareUpdate
{
	/// <summary>
	/// Interface to access the firmware of MFi Covers.
	/// </summary>
	public interface IMfiFirmwareBackend
	{
		/// <summary>
		/// Download the firmware from a default source.
		/// </summary>
		/// <param name="timeout">Timeout of connecting to source in milliseconds.</param>
		/// <param name="cancellationToken">Token to cancel the operation.</param>
		/// <returns>Downloaded firmware file.</returns>
		/// <exception cref="Welsarex.Asgard.Backend.Common.InvalidHostException" />
		/// <exception cref="Welsarex.Asgard.Backend.Common.OperationTimedOutException" />
		/// <exception cref="Welsarex.Asgard.Backend.Common.NoConnectivityException" />
		/// <exception cref="System.ArgumentNullException"/>
		Task<byte[]> DownloadMfiFirmware(int timeout = 5000, CancellationToken cancellationToken = default(CancellationToken));
	}
}
