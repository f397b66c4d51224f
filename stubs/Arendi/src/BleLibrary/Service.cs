// Stand-in for the Arendi BLE library, namespace Service: GATT services and characteristics as
// interfaces and values. No characteristic exists here, since the stand-in finds no peripheral.
using System;
using System.Threading;
using System.Threading.Tasks;
using Arendi.DotNETLibrary.Log;

namespace Arendi.BleLibrary.Service
{
    public interface IService
    {
        /// <summary>The service's characteristic with this UUID, or null.</summary>
        ICharacteristic GetCharacteristic(string uuid);
    }

    /// <summary>A GATT characteristic. Timeouts are in milliseconds.</summary>
    public interface ICharacteristic : IDisposable
    {
        /// <summary>A notification or indication arrived.</summary>
        event EventHandler<NotificationReceivedEventArgs> NotificationReceived;
        CharactisticPermissionFlags Permission { get; }
        ILog Log { get; }
        void ChangeNotification(bool enable, int timeout, CancellationToken cancellationToken = default);
        byte[] ReadData(int timeout = 5000, CancellationToken cancellationToken = default);
        byte[] ReadData(TimeSpan timeout, CancellationToken cancellationToken = default);
        Task<byte[]> ReadDataAsync(int timeout, CancellationToken cancellationToken = default);
        void WriteData(byte[] data, WriteType writeType, int timeout, CancellationToken cancellationToken = default);
        Task WriteDataAsync(byte[] data, WriteType writeType, int timeout, CancellationToken cancellationToken = default);
    }

    /// <summary>WithRespone is a misspelt name one caller uses for WithResponse.</summary>
    public enum WriteType
    {
        WithResponse,
        WithoutResponse,
        WithRespone = WithResponse
    }

    [Flags]
    public enum CharactisticPermissionFlags
    {
        Write = 1
    }

    public class NotificationReceivedEventArgs : EventArgs
    {
        public NotificationReceivedEventArgs(byte[] data) => Data = data;

        public byte[] Data { get; }
    }
}
