using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Utility;
using Arendi.DotNETLibrary.Log;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor;
using Xunit;

/// <summary>
/// Drives BleProcessorDiscoverer with scripted advertisements, so no radio is needed and every
/// advert arrives inside one scan.
/// </summary>
public class BleDiscovererTests
{
    /// <summary>A central whose scan reports the given advertisements at once.</summary>
    private sealed class ScanCentral : ICentral
    {
        public readonly List<(string Uuid, int Rssi, byte[] Data)> Adverts = new List<(string, int, byte[])>();
        public event EventHandler<PeripheralDiscoveredEventArgs> PeripheralDiscovered;
        public event EventHandler<BluetoothStateChangedEventArgs> BluetoothStateChanged { add { } remove { } }
        public BluetoothState BluetoothState => BluetoothState.PoweredOn;
        public ISecurityManager SecurityManager => null;
        public IAdapter Adapter => null;
        public ILog Log => null;
        public bool IsEnabled() => true;
        public void StopScan() { }
        /// <summary>
        /// Peripherals come from the library's own central factory; only the advertising data is
        /// scripted.
        /// </summary>
        public IPeripheral CreatePeripheralByUuid(Uuid uuid) => CentralFactory.GetCentral().CreatePeripheralByUuid(uuid);

        public void StartScan()
        {
            // Every queued advert is raised synchronously before StartScan returns, each carrying
            // only manufacturer-specific data.
            foreach (var (uuid, rssi, data) in Adverts)
                PeripheralDiscovered?.Invoke(this, new PeripheralDiscoveredEventArgs(CreatePeripheralByUuid(new Uuid(uuid)), rssi,
                    new AdvertiseInfoList { new AdvertiseInfo(AdvertiseInfoType.ManufacturerSpecificData, data) }));
        }
    }

    /// <summary>
    /// Android platform, connection priority calls that do nothing, and no connected devices.
    /// </summary>
    private sealed class FakeBle : Welsarex.Core.Service, IBluetoothLe
    {
        public RunningPlatform RunningPlatform => RunningPlatform.Android;
        public ICentral Central { get; } = new ScanCentral();
        public Task UpdateConnectionPriorityAsync(IPeripheral p, ConnectionPriority c, int t = 2000, CancellationToken ct = default) => Task.CompletedTask;
        public void UpdateConnectionPriority(IPeripheral p, ConnectionPriority c, int t = 2000, CancellationToken ct = default) { }
        public Task<IEnumerable<Uuid>> GetConnectedDevicesAsync(BluetoothProfile profile) => Task.FromResult<IEnumerable<Uuid>>(new Uuid[0]);
    }

    // Manufacturer data: 0x5F at 0, 0x27 at 4, side configuration at 9, type code at 15.
    private static byte[] Advert(byte side, byte typeCode, byte first = 0x5F)
    {
        // Bytes not set here stay zero.
        var data = new byte[16];
        data[0] = first;
        data[4] = 0x27;
        data[9] = side;
        data[15] = typeCode;
        return data;
    }

    [Fact]
    public async Task Discover_ReadsSideAndType_AndSkipsForeignWeakOrSidelessAdverts()
    {
        var ble = new FakeBle();
        var adverts = ((ScanCentral)ble.Central).Adverts;
        adverts.Add(("11111111-1111-1111-1111-111111111111", -40, Advert(0x03, 86)));      // left unilateral, code 86
        // Same UUID and data as the previous advert, to check that duplicates are merged.
        adverts.Add(("11111111-1111-1111-1111-111111111111", -40, Advert(0x03, 86)));      // seen twice: listed once
        adverts.Add(("22222222-2222-2222-2222-222222222222", -45, Advert(0x01, 7)));       // right bilateral, code 7
        adverts.Add(("33333333-3333-3333-3333-333333333333", -80, Advert(0x00, 7)));       // too weak
        adverts.Add(("44444444-4444-4444-4444-444444444444", -40, Advert(0x00, 7, 0x12))); // not a processor
        adverts.Add(("55555555-5555-5555-5555-555555555555", -40, Advert(0x0F, 7)));       // side not set

        // -50 is the weakest RSSI accepted: the advert at -45 passes and the one at -80 is
        // dropped.
        var found = await new BleProcessorDiscoverer(ble).DiscoverAsync(10, -50);

        // Results keep discovery order; side 0x03 reads as left and 0x01 as right.
        Assert.Equal(new[] { (ProcessorType.Skoll, Side.Left), (ProcessorType.IsenH1Nx, Side.Right) },
            new[] { (found[0].ProcessorType, found[0].ProcessorSide), (found[1].ProcessorType, found[1].ProcessorSide) });
        // Checked after the pairs so a third result still fails the test; fewer than two would
        // already fail on the index.
        Assert.Equal(2, found.Count);
    }
}
