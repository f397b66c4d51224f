// Stand-in for the Arendi BLE library's central and peripheral: the phone's BLE radio and the hearing
// processors are a device this machine lacks. The central reports Bluetooth on, scans and finds no
// peripheral; a peripheral made from a Uuid never answers, so Connect fails with a TimeoutException
// once its timeout has passed, as a real connection attempt to an absent device does.
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary.Constants;
using Arendi.BleLibrary.Extention;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;
using Arendi.DotNETLibrary.Log;

namespace Arendi.BleLibrary.Common
{
    internal sealed class StandInCentral : ICentral, ISecurityManager, IAdapter
    {
        // Never raised: nothing advertises here and the radio's state does not change.
        public event EventHandler<PeripheralDiscoveredEventArgs> PeripheralDiscovered;
        public event EventHandler<BluetoothStateChangedEventArgs> BluetoothStateChanged;

        public BluetoothState BluetoothState => BluetoothState.PoweredOn;
        public ISecurityManager SecurityManager => this;
        public IAdapter Adapter => this;
        public ILog Log { get; } = LogManager.GetLogger("Central");
        public bool BondingSupported { get; set; }
        public IoCapabilities IoCapabilities { get; set; }
        public bool Mitm { get; set; }

        public Assembly GetAdapterAssembly() => typeof(StandInCentral).Assembly;

        public bool IsEnabled() => BluetoothState == BluetoothState.PoweredOn;

        public void StartScan() => Log.Debug("Scan started");

        public void StopScan() => Log.Debug("Scan stopped");

        public IPeripheral CreatePeripheralByUuid(Uuid uuid) =>
            new StandInPeripheral(this, uuid ?? throw new ArgumentNullException(nameof(uuid)));
    }

    internal sealed class StandInPeripheral : IPeripheral
    {
        public StandInPeripheral(ICentral central, Uuid uuid)
        {
            Central = central;
            Uuid = uuid;
        }

        // Never raised: the peripheral is never connected.
        public event EventHandler<DisconnectedEventArgs> Disconnected;

        public Uuid Uuid { get; }
        public ICentral Central { get; }
        public bool IsConnected => false;
        public PeripheralState State => PeripheralState.Inactive;
        public int MaxWriteLength => BleDefaults.MaxWriteLength;

        public void Connect(int timeout, CancellationToken cancellationToken = default) =>
            ConnectAsync(timeout, cancellationToken).GetAwaiter().GetResult();

        public async Task ConnectAsync(int timeout, CancellationToken cancellationToken = default)
        {
            await Task.Delay(timeout, cancellationToken).ConfigureAwait(false);
            throw new TimeoutException($"Connecting to {Uuid} timed out after {timeout} ms.");
        }

        public void Disconnect(int timeout = 5000, CancellationToken cancellationToken = default)
        {
        }

        public Task DisconnectAsync(int timeout = 5000, CancellationToken cancellationToken = default) => Task.CompletedTask;

        public void DiscoverServices(int timeout, CancellationToken cancellationToken = default) => throw NotConnected();

        public Task DiscoverServicesAsync(int timeout, CancellationToken cancellationToken = default) =>
            Task.FromException(NotConnected());

        public IService FindService(string uuid) => null;

        public ICharacteristic FindCharacteristic(string uuid) => null;

        public ICharacteristic FindCharacteristic(Uuid uuid) => null;

        public void Encrypt(bool mitm, int timeout, CancellationToken cancellationToken = default) => throw NotConnected();

        public void ExchangeAttMtu(int mtu, int timeout, CancellationToken cancellationToken = default) => throw NotConnected();

        public void UpdateDataLength(DataLengthSet dataLength, int timeout, CancellationToken cancellationToken = default) =>
            throw NotConnected();

        public void UpdateParameter(ParameterSet parameter, int timeout, CancellationToken cancellationToken = default) =>
            throw NotConnected();

        public void Dispose()
        {
        }

        private InvalidOperationException NotConnected() => new InvalidOperationException($"Peripheral {Uuid} is not connected.");
    }
}
