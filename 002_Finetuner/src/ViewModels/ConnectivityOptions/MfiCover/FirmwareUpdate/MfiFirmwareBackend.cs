/*
 * Downloads the MFi cover firmware image through the shared RestService client. It checks
 * connectivity first, so an offline device fails with NoInternetException before any request is
 * made. Otherwise it requests the firmware for the MfiCover device type.
 */
using Finetuner.Services.DataStorage.RestService;
using Welsarex.Asgard.Backend.Models.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.FirmwareUpdate
{
    public class MfiFirmwareBackend : IMfiFirmwareBackend
    {
        public async Task<byte[]> DownloadMfiFirmware(int timeout = 5 * 1000, CancellationToken cancellationToken = default)
        {
            if (!await RestService.Instance.IsConnected()) throw new NoInternetException();
            return await RestService.Instance.Client.Firmware.GetFirmware(MedicalDeviceType.MfiCover);
        }
    }
}
