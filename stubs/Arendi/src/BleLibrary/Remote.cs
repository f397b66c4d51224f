// Stand-in for the Arendi BLE library, namespace Remote: the peripheral as the central sees it.
// Interface and values only; the stand-in peripheral is in Common/StandInCentral.cs.
using System;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary.Extention;
using Arendi.BleLibrary.Local;
using Arendi.BleLibrary.Service;

namespace Arendi.BleLibrary.Remote
{
    /// <summary>A remote GATT server. Timeouts are in milliseconds.</summary>
    public interface IPeripheral : IDisposable
    {
        event EventHandler<DisconnectedEventArgs> Disconnected;
        Uuid Uuid { get; }
        ICentral Central { get; }
        bool IsConnected { get; }
        PeripheralState State { get; }

        /// <summary>Longest value one write can carry on the current link.</summary>
        int MaxWriteLength { get; }

        void Connect(int timeout, CancellationToken cancellationToken = default);
        Task ConnectAsync(int timeout, CancellationToken cancellationToken = default);
        void Disconnect(int timeout = 5000, CancellationToken cancellationToken = default);
        Task DisconnectAsync(int timeout = 5000, CancellationToken cancellationToken = default);
        void DiscoverServices(int timeout, CancellationToken cancellationToken = default);
        Task DiscoverServicesAsync(int timeout, CancellationToken cancellationToken = default);

        /// <summary>A discovered service, or null.</summary>
        IService FindService(string uuid);

        /// <summary>A characteristic of any discovered service, or null.</summary>
        ICharacteristic FindCharacteristic(string uuid);
        ICharacteristic FindCharacteristic(Uuid uuid);

        void Encrypt(bool mitm, int timeout, CancellationToken cancellationToken = default);
        void ExchangeAttMtu(int mtu, int timeout, CancellationToken cancellationToken = default);
        void UpdateDataLength(DataLengthSet dataLength, int timeout, CancellationToken cancellationToken = default);
        void UpdateParameter(ParameterSet parameter, int timeout, CancellationToken cancellationToken = default);
    }

    public class DisconnectedEventArgs : EventArgs
    {
    }

    /// <summary>Link-layer data length asked for, in octets per packet.</summary>
    public class DataLengthSet
    {
        public DataLengthSet(int maxTxOctets, int maxRxOctets)
        {
            MaxTxOctets = maxTxOctets;
            MaxRxOctets = maxRxOctets;
        }

        public int MaxTxOctets { get; }
        public int MaxRxOctets { get; }
    }

    /// <summary>Connection parameters asked for: interval, peripheral latency and supervision timeout.</summary>
    public class ParameterSet
    {
        public ParameterSet(int interval, int latency, int timeout)
        {
            Interval = interval;
            Latency = latency;
            Timeout = timeout;
        }

        public int Interval { get; }
        public int Latency { get; }
        public int Timeout { get; }
    }
}
