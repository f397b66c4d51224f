/*
 * Finds nearby covers that advertise a firmware-update name by running a timed BLE scan and
 * collecting the peripherals reported through the central's discovery event. DiscoverAsync stores
 * the RSSI threshold in a field, attaches PeripheralDiscovered, clears the shared result list,
 * scans for the given time and then detaches the handler. The handler filters each advertisement
 * by signal strength, by a UUID already seen and by complete local name, and appends each match to
 * that list. The list returned is the discoverer's own field, so a later DiscoverAsync call clears
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary.Constants;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Utility;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    public class MfiCoverDfuDiscoverer
    {
        private readonly IBluetoothLe bleLibrary;
        private readonly IList<MfiCoverDiscovered> discovered = new List<MfiCoverDiscovered>();
        /// <summary>
        /// A peripheral qualifies if any of its complete local names equals either of these two
        /// names.
        /// </summary>
        private readonly string[] discoverNames = {MfiCoverConstants.MfiCoverDfuNameLeft, MfiCoverConstants.MfiCoverDfuNameRight};
        /// <summary>
        /// Set on each call and read by the handler, so it applies only to the scan in progress.
        /// </summary>
        private int rssiThreshold;

        /// <summary>
        ///     Initializes MFIC discoverer.
        /// </summary>
        /// <param name="bluetoothLe"> Bluetooth le.</param>
        public MfiCoverDfuDiscoverer(IBluetoothLe bluetoothLe)
        {
            bleLibrary = bluetoothLe ?? throw new ArgumentNullException(nameof(bluetoothLe), "Bluetooth cannot be null");
        }

        /// <summary>
        ///     Discovers MFIC devices.
        /// </summary>
        /// <param name="discoverTimeout">The timeout of the discovery.</param>
        /// <param name="rssiThreshold">The threshold of the Rssi value to filter out away devices.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        public async Task<IList<MfiCoverDiscovered>> DiscoverAsync(int discoverTimeout = 1000, int rssiThreshold = -65, CancellationToken cancellationToken = default)
        {
            this.rssiThreshold = rssiThreshold;

            // Removing before adding keeps the handler attached once, even when DiscoverAsync is
            // called repeatedly on the same instance.
            bleLibrary.Central.PeripheralDiscovered -= PeripheralDiscovered;
            bleLibrary.Central.PeripheralDiscovered += PeripheralDiscovered;

            discovered.Clear();

            var scanning = false;
            if (!bleLibrary.Central.IsEnabled())
            {
                throw new BluetoothLeAdapterException();
            }

            try
            {
                bleLibrary.Central.StartScan();
                // Tells the finally block whether it still has to stop the scan, which happens
                // when the delay is cancelled or the first StopScan throws.
                scanning = true;
                // Cancelling the token ends the wait early; the exception is caught below and the
                // peripherals found so far are returned.
                await Task.Delay(discoverTimeout, cancellationToken);
                bleLibrary.Central.StopScan();
                scanning = false;
            }
            catch (Exception)
            {
            }
            finally
            {
                bleLibrary.Central.PeripheralDiscovered -= PeripheralDiscovered;
                if (scanning)
                {
                    try
                    {
                        bleLibrary.Central.StopScan();
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return discovered;
        }

        private void PeripheralDiscovered(object sender, PeripheralDiscoveredEventArgs e)
        {
            var peripheral = e.Peripheral;
            // With the default threshold of -65, an advertisement at -70 dBm is ignored and one at
            // -60 dBm is kept.
            if (e.Rssi < rssiThreshold)
            {
                return;
            }

            // Check if added already
            if (discovered.Any(nx => nx.Uuid.Equals(peripheral.Uuid)))
            {
                return;
            }

            // Check if peripheral has a components device name
            var advertiseInfoList = e.AdvertiseInfoList.FindAll(obj => obj.Type == AdvertiseInfoType.CompleteLocalName);
            var isDfu = false;
            foreach (var name in discoverNames)
            {
                if (advertiseInfoList.FirstOrDefault(obj => obj.DataText.Equals(name, StringComparison.InvariantCulture)) == null)
                    continue;
                isDfu = true;
                break;
            }

            if (isDfu)
            {
                // Only the UUID is kept; the peripheral's advertised name and RSSI are not
                // recorded.
                discovered.Add(new MfiCoverDiscovered(peripheral.Uuid));
            }
        }
    }

    public class MoreThanOneDeviceFoundException : Exception
    {
        public MoreThanOneDeviceFoundException()
        {
        }

        public MoreThanOneDeviceFoundException(string message) : base(message)
        {
        }

        public MoreThanOneDeviceFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class NoDevicesFoundException : Exception
    {
        public NoDevicesFoundException()
        {
        }

        public NoDevicesFoundException(string message) : base(message)
        {
        }

        public NoDevicesFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
