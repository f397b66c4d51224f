/*
 * Scans for Bluetooth LE peripherals for a fixed time and collects those that advertise a
 * recognised processor. DiscoverAsync and Discover follow the same sequence: store the RSSI
 * threshold, attach the discovery handler, clear the result list, scan until the timeout, then
 * detach. During the scan the handler filters each advertisement by signal strength and
 * manufacturer data. It appends at most one entry per peripheral UUID to the shared list, which
 * both methods return.
 */
using Arendi.BleLibrary;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Utility;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe
{
    public class BleProcessorDiscoverer
    {
        /// <summary>
        /// Read by the handler for each advertisement and set at the start of each discovery call.
        /// </summary>
        private int currentRssiThreshold;

        private readonly IBluetoothLe bluetoothLe;
        /// <summary>
        /// Reused across calls and returned directly, so the next discovery clears a list that a
        /// caller may still hold.
        /// </summary>
        private readonly IList<BleProcessorDiscovered> discoveredBleProcessors = new List<BleProcessorDiscovered>();

        public BleProcessorDiscoverer(IBluetoothLe bluetoothLe) =>
            this.bluetoothLe = bluetoothLe ?? throw new ArgumentNullException(nameof(bluetoothLe), "Bluetooth low energy service shouldn't be null.");

        /// <summary>
        /// Any exception, including cancellation, is swallowed, and the caller gets whatever was
        /// collected before it occurred.
        /// </summary>
        public async Task<IList<BleProcessorDiscovered>> DiscoverAsync(int discoverTimeout = 1000, int rssiThreshold = -50, CancellationToken cancellationToken = new CancellationToken())
        {
            currentRssiThreshold = rssiThreshold;
            // Removing the handler first keeps it attached only once, even if a previous run left
            // it subscribed.
            bluetoothLe.Central.PeripheralDiscovered -= OnPeripheralDiscovered;
            bluetoothLe.Central.PeripheralDiscovered += OnPeripheralDiscovered;
            discoveredBleProcessors.Clear();

            var scanning = false;

            try
            {
                bluetoothLe.Central.StartScan();
                scanning = true;

                await Task.Delay(discoverTimeout, cancellationToken);

                bluetoothLe.Central.StopScan();
                scanning = false;
            }
            catch (Exception) { }
            finally
            {
                // Detaching here stops advertisements that arrive after return from changing the
                // list.
                bluetoothLe.Central.PeripheralDiscovered -= OnPeripheralDiscovered;

                // True only if the wait threw after scanning started, so the scan is still
                // running.
                if (scanning)
                {
                    try { bluetoothLe.Central.StopScan(); } catch (Exception) { }
                }
            }

            return discoveredBleProcessors;
        }

        public IList<BleProcessorDiscovered> Discover(int discoverTimeout = 1000, int rssiThreshold = -50, CancellationToken cancellationToken = new CancellationToken())
        {
            currentRssiThreshold = rssiThreshold;
            bluetoothLe.Central.PeripheralDiscovered -= OnPeripheralDiscovered;
            bluetoothLe.Central.PeripheralDiscovered += OnPeripheralDiscovered;
            discoveredBleProcessors.Clear();

            var scanning = false;

            try
            {
                bluetoothLe.Central.StartScan();
                scanning = true;

                // Blocks the calling thread for the timeout and otherwise follows the same flow as
                // DiscoverAsync.
                Task.Delay(discoverTimeout, cancellationToken).Wait(cancellationToken);

                bluetoothLe.Central.StopScan();
                scanning = false;
            }
            catch (Exception) { }
            finally
            {
                bluetoothLe.Central.PeripheralDiscovered -= OnPeripheralDiscovered;

                if (scanning)
                {
                    try { bluetoothLe.Central.StopScan(); } catch (Exception) { }
                }    
            }

            return discoveredBleProcessors;
        }

        private void OnPeripheralDiscovered(object sender, PeripheralDiscoveredEventArgs e)
        {
            var peripheral = e.Peripheral;

            // Weaker signals are ignored: with the default of -50, an RSSI of -60 is dropped and
            // -45 is kept.
            if (e.Rssi < currentRssiThreshold)
            {
                return;
            }

            // Casts the advertisement list to List so that FindAll can select only the
            // manufacturer-specific data entries.
            var manufactureDataInfos = ((List<AdvertiseInfo>)e.AdvertiseInfoList).FindAll(a => a.Type == AdvertiseInfoType.ManufacturerSpecificData);

            foreach (var manufactureDataInfo in manufactureDataInfos)
            {
                var content = manufactureDataInfo.Data;

                if (content.Length < 4)
                {
                    continue;
                }

                // The first two bytes of the payload must equal this pair, and any other
                // manufacturer entry ends processing of the whole advertisement.
                var fileServerHandleIdentityBytes = new byte[] { 71, 06 };

                if (content[0] != fileServerHandleIdentityBytes[0] || content[1] != fileServerHandleIdentityBytes[1])
                {
                    return;
                }

                var side = Side.Undefined;
                var processorType = ProcessorType.Unknown;

                try
                {
                    // Byte 3 carries the side configuration and byte 4 the processor type, and a
                    // failing conversion or read leaves the defaults in place.
                    side = ((ProcessorSideConfiguration)content[3]).ToSide();
                    processorType = ProcessorTypeExtensions.GetType(content[4]);
                }
                catch (Exception)
                {
                }

                // Both values must be recognised for the peripheral to count as a processor.
                if (processorType == ProcessorType.Unknown || side == Side.Undefined)
                {
                    return;
                }

                // A peripheral that advertises repeatedly during the scan is recorded only once,
                // keyed by UUID.
                if (discoveredBleProcessors.Any(p => p.Uuid.Equals(peripheral.Uuid)))
                {
                    return;
                }

                var discoveredProcessor = new BleProcessorDiscovered(peripheral.Uuid, processorType, side);

                discoveredBleProcessors.Add(discoveredProcessor);
            }
        }
    }
}
