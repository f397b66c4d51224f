/*
 * Scans for cover devices for a fixed time and returns the matches, strongest signal first.
 * DiscoverAsync and Discover follow the same steps, but Discover blocks the calling thread. Each
 * stores the RSSI threshold, attaches the handler, clears earlier results, scans, waits, stops the
 * scan, and detaches the handler in finally. The handler drops peripherals by signal strength,
 * repeats, manufacturer text and service-data bytes, and records each accepted peripheral's RSSI
 * for sorting. The threshold and results are instance fields that each call resets, so concurrent
 * calls on one instance share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Utility;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    public class MfiCoverDiscoverer
    {
        /// <summary>
        /// Holds only DefaultDeviceName; a peripheral needs one manufacturer entry equal to one
        /// keyword.
        /// </summary>
        private string[] _searchKeywords = { MfiCoverConstants.DefaultDeviceName };
        private int _rssiThreshold;
        private readonly IBluetoothLe _bluetoothLe;
        private readonly IList<MfiCoverDiscovered> _discovered = new List<MfiCoverDiscovered>();
        /// <summary>
        /// Keeps the RSSI from the moment each device was accepted; Rssi reads it to order the
        /// results.
        /// </summary>
        private readonly IDictionary<Uuid, int> _rssi = new Dictionary<Uuid, int>();

        public MfiCoverDiscoverer(IBluetoothLe bluetoothLe)
        {
            _bluetoothLe = bluetoothLe ?? throw new ArgumentNullException(nameof(bluetoothLe), "Cannot be NULL");
        }

        public async Task<IList<MfiCoverDiscovered>> DiscoverAsync(int discoverTimeout = 1000,
            int rssiThreshold = -80, CancellationToken cancellationToken = default)
        {
            _rssiThreshold = rssiThreshold;
            // Removing the handler before adding it keeps a single subscription, even if it is
            // still attached from an earlier call.
            _bluetoothLe.Central.PeripheralDiscovered -= CentralOnPeripheralDiscovered;
            _bluetoothLe.Central.PeripheralDiscovered += CentralOnPeripheralDiscovered;
            _discovered.Clear();
            _rssi.Clear();
            bool scanStarted = false;
            // A disabled adapter throws before scanning starts; Discover has no such check.
            if (!_bluetoothLe.Central.IsEnabled())
            {
                throw new BluetoothLeAdapterException();
            }
            try
            {
                _bluetoothLe.Central.StartScan();
                scanStarted = true;
                // Cancelling throws TaskCanceledException, which the empty catch swallows, so the
                // call returns the devices found so far. scanStarted stays true, so finally still
                // stops the scan.
                await Task.Delay(discoverTimeout, cancellationToken);
                _bluetoothLe.Central.StopScan();
                scanStarted = false;
            }
            catch (Exception exception)
            {
                // Some connection error. Anyway, it usually happens that the device is not able to connect to the
                // stuff, even if it seemingly exists. We are fine with the devices we already got found.
            }
            finally
            {
                // The handler is detached before the scan is stopped, so no late event adds to the
                // results.
                _bluetoothLe.Central.PeripheralDiscovered -= CentralOnPeripheralDiscovered;
                if (scanStarted)
                {
                    try
                    {
                        _bluetoothLe.Central.StopScan();
                    }
                    catch (Exception scanStopException)
                    {
                        // Ignoring
                    }
                }
            }

            // Sorts highest RSSI first; for example, -60 comes before -75. ToList copies the
            // results, so the next call's Clear leaves the returned list intact.
            return _discovered.OrderByDescending(Rssi)
                .ToList();
        }

        /// <summary>
        /// The blocking variant, whose default threshold of -50 is stricter than DiscoverAsync's
        /// -80.
        /// </summary>
        public IList<MfiCoverDiscovered> Discover(int discoverTimeout = 1000,
            int rssiThreshold = -50, CancellationToken cancellationToken = default)
        {
            _rssiThreshold = rssiThreshold;
            _bluetoothLe.Central.PeripheralDiscovered -= CentralOnPeripheralDiscovered;
            _bluetoothLe.Central.PeripheralDiscovered += CentralOnPeripheralDiscovered;
            _discovered.Clear();
            _rssi.Clear();
            bool scanStarted = false;
            try
            {
                _bluetoothLe.Central.StartScan();
                scanStarted = true;
                // Wait(cancellationToken) throws OperationCanceledException on cancellation; the
                // catch below swallows it, as in DiscoverAsync.
                Task.Delay(discoverTimeout, cancellationToken)
                    .Wait(cancellationToken);
                _bluetoothLe.Central.StopScan();
                scanStarted = false;
            }
            catch (Exception exception)
            {
                // Some connection error. Anyway, it usually happens that the device is not able to connect to the
                // stuff, even if it seemingly exists. We are fine with the devices we already got found.
            }
            finally
            {
                _bluetoothLe.Central.PeripheralDiscovered -= CentralOnPeripheralDiscovered;
                if (scanStarted)
                {
                    try
                    {
                        _bluetoothLe.Central.StopScan();
                    }
                    catch (Exception scanStopException)
                    {
                        // Ignore
                    }
                }
            }

            return _discovered.OrderByDescending(Rssi)
                .ToList();

        }

        private void CentralOnPeripheralDiscovered(object sender, PeripheralDiscoveredEventArgs args)
        {
            IPeripheral peripheral = args.Peripheral;
            var rssi = args.Rssi;
            // The threshold is inclusive: with -80, a reading of -80 passes and -85 is ignored.
            if (rssi < _rssiThreshold)
            {
                return;
            }
            // Each peripheral is added at most once per scan, even though it advertises many
            // times.
            if (_discovered.Any(o => o.Uuid.Equals(peripheral.Uuid)))
            {
                return;
            }
            // AD type 0xFF is Manufacturer Specific Data in the Bluetooth advertising format; its
            // text is compared with the keywords.
            var infos = args.AdvertiseInfoList.FindAll(info => (int) info.Type == 0xFF);
            bool nameFound = false;
            foreach (var keyword in _searchKeywords)
            {
                if (infos.FirstOrDefault(info => info.DataText.Equals(keyword, StringComparison.OrdinalIgnoreCase)) != null)
                {
                    nameFound = true;
                    break;
                }
            }
            if (!nameFound)
            {
                return;
            }
            // AD type 0x16 is Service Data with a 16-bit UUID; only these entries decide
            // acceptance.
            var serviceDataList = args.AdvertiseInfoList.FindAll(info => (int) info.Type == 0x16);
            foreach (var info in serviceDataList)
            {
                var data = info.Data;
                // Entries shorter than 5 bytes are skipped, so the indexes 0 and 4 are always in
                // range.
                if (data.Length >= 5)
                {
                    // This returns instead of continuing, so the first long-enough entry whose
                    // bytes do not match rejects the whole peripheral.
                    if (data[0] != 0x5f || data[4] != 0x27)
                        return;
                    
                    var discoveredDevice = new MfiCoverDiscovered(peripheral.Uuid);
                    _discovered.Add(discoveredDevice);
                    // The RSSI is stored together with the device, so Rssi always finds a key for
                    // every listed device.
                    _rssi[discoveredDevice.Uuid] = rssi;
                }

                
            }
        }

        private int Rssi(MfiCoverDiscovered device)
        {
            return _rssi[device.Uuid];
        }
    }
}
