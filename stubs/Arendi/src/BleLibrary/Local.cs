// Stand-in for the Arendi BLE library, namespace Local: the phone's own side (the central, its
// security settings and Bluetooth state). Plain types; the central itself is in Common/StandInCentral.cs.
using System;
using System.Reflection;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Utility;
using Arendi.DotNETLibrary.Log;

namespace Arendi.BleLibrary.Local
{
    public interface ICentral
    {
        event EventHandler<PeripheralDiscoveredEventArgs> PeripheralDiscovered;
        event EventHandler<BluetoothStateChangedEventArgs> BluetoothStateChanged;
        BluetoothState BluetoothState { get; }
        ISecurityManager SecurityManager { get; }
        IAdapter Adapter { get; }
        ILog Log { get; }
        bool IsEnabled();
        void StartScan();
        void StopScan();
        IPeripheral CreatePeripheralByUuid(Uuid uuid);
    }

    public interface ISecurityManager
    {
        bool BondingSupported { get; set; }
        IoCapabilities IoCapabilities { get; set; }
        bool Mitm { get; set; }
    }

    /// <summary>The platform adapter behind the central.</summary>
    public interface IAdapter
    {
        Assembly GetAdapterAssembly();
    }

    public enum IoCapabilities
    {
        None
    }

    /// <summary>State of the phone's Bluetooth radio; On is the older name of PoweredOn.</summary>
    public enum BluetoothState
    {
        PoweredOff,
        PoweredOn,
        On = PoweredOn
    }

    public class BluetoothStateChangedEventArgs : EventArgs
    {
        public BluetoothStateChangedEventArgs(BluetoothState newStatus) => NewStatus = newStatus;

        public BluetoothState NewStatus { get; }
    }

    public class PeripheralDiscoveredEventArgs : EventArgs
    {
        public PeripheralDiscoveredEventArgs(IPeripheral peripheral, int rssi, AdvertiseInfoList advertiseInfoList)
        {
            Peripheral = peripheral;
            Rssi = rssi;
            AdvertiseInfoList = advertiseInfoList;
        }

        public IPeripheral Peripheral { get; }

        /// <summary>Signal strength in dBm (negative; nearer is larger).</summary>
        public int Rssi { get; }

        public AdvertiseInfoList AdvertiseInfoList { get; }
    }
}
