/*
 * Adapts one BLE characteristic of a connected peripheral to the IConnection interface. The
 * constructor finds the service and characteristic, checks that it can be written, and turns on
 * notifications, so the object is usable as soon as it is built. Outgoing buffers are written
 * whole to the characteristic, and incoming notifications are raised again as DataReceived events.
 * The cancellation token given at construction is shared by the notification setup and every
 * write.
 */
using System;
using System.Threading;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;
using Arendi.DotNETLibrary.Communication.Serial.Driver;
using Arendi.DotNETLibrary.Log;
using Arendi.DotNETLibrary.Utility;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    public class FotaConnection : IConnection
    {
        private readonly IPeripheral _peripheral;
        /// <summary>
        /// Stored at construction and passed to every later write as well as to the notification
        /// setup.
        /// </summary>
        private readonly CancellationToken _cancellationToken;
        private readonly ICharacteristic _dataCharacteristic;
        private int _transmitTimeout;
        private int _propagationDelay;
        private readonly ILog _log;
        /// <summary>
        /// Starts as an empty delegate so the field is never null and raising it needs no null
        /// check, even after all outside handlers are removed.
        /// </summary>
        private EventHandler<DataReceivedEventArgs> _dataReceived = delegate { };
        private EventHandler<DataTransmittedEventArgs> _dataTransmitted = delegate { };

        public int TransmitTimeout
        {
            get => _transmitTimeout;
            set => _transmitTimeout = value;
        }

        public int PropagationDelay
        {
            get => _propagationDelay;
            set => _propagationDelay = value;
        }
        public ILog Log => _log;

        public event EventHandler<DataReceivedEventArgs> DataReceived
        {
            add => _dataReceived += value;
            remove => _dataReceived -= value;
        }

        public event EventHandler<DataTransmittedEventArgs> DataTransmitted
        {
            add => _dataTransmitted += value;
            remove => _dataTransmitted -= value;
        }

        public FotaConnection(IPeripheral peripheral, string serviceUuid, string dataCharacteristicUuid, CancellationToken cancellationToken)
        {
            _log = LogManager.GetLogger(nameof(FotaConnection));

            _peripheral = peripheral;
            _cancellationToken = cancellationToken;

            // The service UUID is lower-cased before lookup, while the characteristic UUID below
            // is passed unchanged.
            var serviceCollectionBoot = peripheral.FindService(serviceUuid.ToLower());
            if (serviceCollectionBoot == null)
            {
                Log.Error("Service not found on device");
                throw new Exception("Service not found on device");
            }

            _dataCharacteristic = serviceCollectionBoot.GetCharacteristic(dataCharacteristicUuid);
            // UART CHARACTERISTIC MUST SUPPORT WRITE WITH RESPONSE
            if ((_dataCharacteristic.Permission & CharactisticPermissionFlags.Write) != CharactisticPermissionFlags.Write)
            {
                Log.Error("Write operation not supported on characteristic");
                throw new Exception("Write operation not supported on characteristic");
            }
            _dataCharacteristic.Log.Level = LogLevel.Error;
            // The handler is attached before notifications are enabled, so notifications that
            // arrive right after enabling still reach DataReceived.
            _dataCharacteristic.NotificationReceived += OnNotificationReceived;
            _dataCharacteristic.ChangeNotification(true, 1000, cancellationToken);
        }

        public void Open()
        {
        }

        public void Close()
        {
        }

        public void TransmitData(byte[] buffer, int offset, int count)
        {
            // Only whole-buffer writes are accepted: a 20-byte buffer needs offset 0 and count 20,
            // and a partial range throws instead of being sliced.
            if (offset != 0)
            {
                throw new ArgumentException("Must be 0", nameof(offset));
            }
            if (buffer.Length != count)
            {
                throw new ArgumentException("Must be length of buffer", nameof(count));
            }
            _dataCharacteristic.WriteData(buffer, WriteType.WithResponse, 8, _cancellationToken);
        }

        public void Dispose() 
        {
            // Detaching the handler stops notifications from being forwarded to DataReceived, but
            // the characteristic's notification setting is not changed here.
            _dataCharacteristic.NotificationReceived -= OnNotificationReceived;
        }

        private void OnNotificationReceived(object sender, NotificationReceivedEventArgs e)
        {
            // Each notification payload becomes one DataReceived event, with this connection as
            // the sender.
            EventHelper.TriggerEvent(_dataReceived, this, new DataReceivedEventArgs(e.Data));
        }
    }
}
