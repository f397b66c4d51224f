/*
 * Scans for Bluetooth LE advertisements for a set time and collects one entry per peripheral whose
 * advertisement passes the signal-strength and manufacturer-data checks. DiscoverAsync awaits the
 * scan window and Discover blocks for it, but both run the same steps: store the threshold, attach
 * the discovery handler, clear the shared result list, scan, then detach the handler and stop
 * scanning. The handler reads the stored threshold and appends to the same list that both methods
 * return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Utility;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    public class BleProcessorDiscoverer
    {
        /// <summary>
        /// Each discover call sets this before attaching the handler, so the handler filters with
        /// the value from the most recent call.
        /// </summary>
        private int _rssiThreshold;
        private readonly IBluetoothLe _bluetoothLe;
        
        /// <summary>
        /// Both methods return this instance itself, so a later discover call clears a list that a
        /// caller may still be holding.
        /// </summary>
        private readonly IList<BleProcessorDiscovered> _bleProcessorsScanList = new List<BleProcessorDiscovered>();

        public BleProcessorDiscoverer(IBluetoothLe bluetoothLe)
        {
            _bluetoothLe = bluetoothLe ?? throw new ArgumentNullException(nameof(bluetoothLe), "IBlueToothLe must not be null");
        }

        public async Task<IList<BleProcessorDiscovered>> DiscoverAsync(int discoverTimeout = 1000, int rssiThreshold = -50, CancellationToken cancellationToken = default(CancellationToken))
        {
            _rssiThreshold = rssiThreshold;
            // Removing the handler before adding it leaves exactly one subscription, even if it is
            // already attached.
            _bluetoothLe.Central.PeripheralDiscovered -= CentralOnPeripheralDiscovered;
            _bluetoothLe.Central.PeripheralDiscovered += CentralOnPeripheralDiscovered;

            _bleProcessorsScanList.Clear();

            var scanning = false;
            try
            {
                _bluetoothLe.Central.StartScan();
                scanning = true;
                // Any failure, including cancellation of the token during the delay, ends in the
                // empty catch, so the method returns whatever was collected so far instead of
                // throwing.
                await Task.Delay(discoverTimeout, cancellationToken);
                _bluetoothLe.Central.StopScan();
                scanning = false;

            }
            catch (Exception e)
            {
            }
            finally
            {
                _bluetoothLe.Central.PeripheralDiscovered -= CentralOnPeripheralDiscovered;
                // scanning is still true only if something failed after StartScan, so the scan is
                // stopped here as well and any error from that stop is ignored.
                if (scanning)
                {
                    try
                    {
                        _bluetoothLe.Central.StopScan();
                    }
                    catch (Exception e)
                    {
                    }
                }
            }

            return _bleProcessorsScanList;
        }
    

        public IList<BleProcessorDiscovered> Discover(int discoverTimeout = 1000, int rssiThreshold = -50, CancellationToken cancellationToken = default(CancellationToken))
        {
            _rssiThreshold = rssiThreshold;
            _bluetoothLe.Central.PeripheralDiscovered -= CentralOnPeripheralDiscovered;
            _bluetoothLe.Central.PeripheralDiscovered += CentralOnPeripheralDiscovered;

            _bleProcessorsScanList.Clear();

            var scanning = false;
            try
            {
                _bluetoothLe.Central.StartScan();
                scanning = true;
                // Blocks the calling thread for the timeout; cancelling the token ends the wait
                // early with an exception that the catch below absorbs.
                Task.Delay(discoverTimeout, cancellationToken).Wait(cancellationToken);
                _bluetoothLe.Central.StopScan();
                scanning = false;

            }
            catch (Exception e)
            {
            }
            finally
            {
                _bluetoothLe.Central.PeripheralDiscovered -= CentralOnPeripheralDiscovered;
                if (scanning)
                {
                    try
                    {
                        _bluetoothLe.Central.StopScan();
                    }
                    catch (Exception e)
                    {
                    }
                }
            }

            return _bleProcessorsScanList;
        }


        private void CentralOnPeripheralDiscovered(object sender, PeripheralDiscoveredEventArgs e)
        {
            var peripheral = e.Peripheral; // use this IPeripheral when we create the I2c session.

            // Weaker signals are dropped: with the default threshold of -50, an advertisement at
            // -60 is ignored and one at -45 is examined.
            if (e.Rssi < _rssiThreshold)
                return;

            var advertiseInfos = e.AdvertiseInfoList.FindAll(na => na.Type == AdvertiseInfoType.ManufacturerSpecificData);

            var advertiseInfo = e.AdvertiseInfoList.Find(AdvertiseInfoType.CompleteLocalName); // We expect that the advertise contains name of the BLE device

            foreach (var item in advertiseInfos)
            {
                var data = item.Data;

                if(data.Length < 15) // We expect the data to have a minimum length of 15. If not then it is not an remodel (only average estimates) or not a dradedor product.
                    continue;

                // A mismatch leaves the handler for the whole advertisement, so no later
                // manufacturer entries in it are examined.
                if(data[0] != 0x5f || data[4] != 0x27) // We expect the first byte to be 0x5f and the fifth byte to be 0x27.
                    return;

                var processorSide = Side.None;
                var processorType = ProcessorType.Unknown;
                
                // If a conversion fails, the defaults stay in place and the check below rejects
                // the advertisement.
                try
                {
                    processorSide = ((ProcessorSideConfiguration) data[9]).ToSide();
                    processorType = ProcessorTypeExtensions.GetType(data[15]);
                }
                catch (Exception exception)
                {
                    // ignored
                }

                if(processorType == ProcessorType.Unknown || (byte)processorSide == 0xF) // We expect the 15th and the 9th byte to be set
                    return;

                // A peripheral that advertises again during the same scan is kept once, with the
                // type and side from its first accepted advertisement.
                if (_bleProcessorsScanList.Any(p => p.Uuid.Equals(peripheral.Uuid)))
                    return;

                var bleProcessorDiscovered = new BleProcessorDiscovered(peripheral.Uuid, processorType, processorSide);

                _bleProcessorsScanList.Add(bleProcessorDiscovered);

            }
        }
    }
}
