using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Constants;
using Arendi.BleLibrary.Remote;
using Arendi.BleLibrary.Service;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover
{
    public class ConnectedMfiDevice
    {
        public Uuid Uuid { get; }
        public string DeviceName { get; }
        public Side Side { get; }
        public bool MixEnabled { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ConnectedMfiDevice" /> class.
        /// </summary>
        /// <param name="uuid"> The uuid.</param>
        /// <param name="deviceName">The name of the device.</param>
        /// <param name="side">The side.</param>
        /// <param name="mixEnabled">Whether UMIX is enabled.</param>
        public ConnectedMfiDevice(Uuid uuid, string deviceName, Side side, bool mixEnabled)
        {
            Uuid = uuid;
            DeviceName = deviceName;
            Side = side;
            MixEnabled = mixEnabled;
        }
    }

    public class MfiCoverScanResult
    {
        public Uuid Uuid { get; }
        public MfiCoverDeviceId DeviceId { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MfiCoverScanResult" /> class.
        /// </summary>
        /// <param name="uuid"> The uuid.</param>
        /// <param name="deviceId">The device identifier.</param>
        public MfiCoverScanResult(Uuid uuid, MfiCoverDeviceId deviceId)
        {
            this.Uuid = uuid;
            this.DeviceId = deviceId;
        }
    }

    public class MfiConnectedDevices : IMfiConnectedDevices
    {
        private readonly IBluetoothLe bleLibrary;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MfiConnectedDevices" /> class.
        /// </summary>
        /// <param name="bluetoothLe"> The Bluetooth library.</param>
        public MfiConnectedDevices(IBluetoothLe bluetoothLe)
        {
            bleLibrary = bluetoothLe;
        }

        /// <summary>
        ///     Gets mfi connected devices.
        /// </summary>
        /// <param name="timeout">The timeout in milliseconds.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The connected devices.
        /// </returns>
        public async Task<IEnumerable<ConnectedMfiDevice>> GetConnectedMfiDevices(int timeout = 5000, CancellationToken cancellationToken = default)
        {
            var devices = new List<ConnectedMfiDevice>();
            // The argument passed to the library call is zero.
            var uuids = await bleLibrary.GetConnectedDevicesAsync(0);

            // Devices are read one after another, each with its own connection; the first failure
            // aborts the whole list and nothing is returned for the devices already read.
            try
            {
                foreach (var uuid in uuids)
                {
                    var device = await GetConnectedMfiDevice(uuid, timeout, cancellationToken);
                    devices.Add(device);
                }
            }
            catch (Exception exception)
            {
                // Any failure, including cancellation, reaches the caller as an IOException with
                // the cause as inner exception.
                throw new IOException("Could not discover left and right device names", exception);
            }

            // Ordering by side puts devices in the declaration order of the Side enum, whatever
            // order the adapter reported them in.
            return devices.OrderBy(device => device.Side).ToArray();
        }

        /// <summary>
        ///     Gets connected mfi device.
        /// </summary>
        /// <param name="uuid">The uuid.</param>
        /// <param name="timeout">The timeout.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The connected Mfi device.
        /// </returns>
        /// <exception cref="System.Exception"></exception>
        private async Task<ConnectedMfiDevice> GetConnectedMfiDevice(Uuid uuid, int timeout, CancellationToken cancellationToken)
        {
            IPeripheral peripheral = null;

            try
            {
                // A fresh connection is opened per device and always torn down in the finally
                // block, even when a read throws.
                peripheral = await uuid.CreateConnectionAsync(bleLibrary, ConnectionPriority.HIGH, cancellationToken);
                var deviceNameCharacteristic = peripheral.GetCharacteristic(MfiCoverConstants.DeviceNameCharacteristic);
                var leftRightCharacteristic = peripheral.GetCharacteristic(MfiCoverConstants.LeftRightCharacteristic);
                var umixCharacteristic = peripheral.GetCharacteristic(MfiCoverConstants.MixModeCharacteristic);

                // The name characteristic is decoded as ASCII; bytes above 127 become the
                // replacement character.
                var encoding = Encoding.ASCII;
                var deviceNameData = await deviceNameCharacteristic.ReadDataAsync(timeout, cancellationToken);

                var deviceName = encoding.GetString(deviceNameData);

                var leftRightData = await leftRightCharacteristic.ReadDataAsync(timeout, cancellationToken);

                // Only the first byte is used; an empty response throws IndexOutOfRangeException,
                // and any value other than the left or right constant throws.
                var side = GetSideFromByte(leftRightData[0]);

                var umixData = await umixCharacteristic.ReadDataAsync(timeout, cancellationToken);

                // Only the value 1 means mix is enabled; 0 or any other value reads as disabled.
                var umixEnabled = umixData[0] == 1;

                return new ConnectedMfiDevice(uuid, deviceName, side, umixEnabled);
            }
            finally
            {
                peripheral?.DisconnectAndDispose();
            }
        }

        /// <summary>
        ///     Gets the side out of the bytes.
        /// </summary>
        /// <param name="value">The bytes.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">Byte invalid value</exception>
        private Side GetSideFromByte(byte value)
        {
            switch (value)
            {
                case MfiCoverConstants.Left:
                    return Side.Left;
                case MfiCoverConstants.Right:
                    return Side.Right;
                default:
                    throw new Exception("Byte invalid value");
            }
        }
    }

    /// <summary>
    /// Describes a one- or two-sided cover. At least one side is required, and each side has both a
    /// UUID and a device id or neither.
    /// </summary>
    public class MfiCoverConfiguration
    {
        public string DeviceName { get; }

        public bool HasLeft => LeftUuid != null;
        public Uuid LeftUuid { get; }
        public MfiCoverDeviceId LeftDeviceId { get; }


        public bool HasRight => RightUuid != null;
        public Uuid RightUuid { get; }
        public MfiCoverDeviceId RightDeviceId { get; }


        public bool IsBilateral => HasLeft && HasRight;
        
        /// <summary>
        ///     Initializes a new instance of the <see cref="MfiCoverConfiguration" /> class.
        /// </summary>
        /// <param name="deviceName"> The device name.</param>
        /// <param name="leftUuid"> The left uuid.</param>
        /// <param name="rightUuid"> The right uuid.</param>
        /// <param name="leftDeviceId"> The left device identifier.</param>
        /// <param name="rightDeviceId"> The right device identifier.</param>
        public MfiCoverConfiguration(string deviceName, Uuid leftUuid, Uuid rightUuid, MfiCoverDeviceId leftDeviceId, MfiCoverDeviceId rightDeviceId)
        {
            if (deviceName == null)
            {
                throw new Exception("Device name can not be null");
            }

            if (leftUuid == null && rightUuid == null)
            {
                throw new Exception("A cover must consist of at left and/or right side");
            }

            // XOR is true when exactly one of the pair is set, so this rejects a UUID without an
            // id and an id without a UUID.
            if (leftUuid != null ^ leftDeviceId != null)
            {
                throw new Exception("A left device UUID and left device id must both be set");
            }

            if (rightUuid != null ^ rightDeviceId != null)
            {
                throw new Exception("A right device UUID and right device id must both be set");
            }

            DeviceName = deviceName;
            LeftUuid = leftUuid;
            // A missing side gets an empty device id rather than null, so LeftDeviceId is never
            // null; HasLeft depends only on the UUID.
            LeftDeviceId = leftDeviceId ?? new MfiCoverDeviceId(new byte[] { });
            RightUuid = rightUuid;
            // Same as the left side: the id is never null, and HasRight depends only on RightUuid.
            RightDeviceId = rightDeviceId ?? new MfiCoverDeviceId(new byte[] { });
        }
    }

    /// <summary>
    /// Collects values with no checks; all validation happens in the configuration constructor when
    /// Build is called.
    /// </summary>
    public class MfiCoverConfigurationBuilder
    {
        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Gets the left uuid.
        /// </summary>
        /// <value>
        /// The left uuid.
        /// </value>
        public Uuid LeftUuid { get; private set; }


        /// <summary>
        /// Gets the left device identifier.
        /// </summary>
        /// <value>
        /// The left device identifier.
        /// </value>
        public MfiCoverDeviceId LeftDeviceId { get; private set; }

        /// <summary>
        /// Gets the right uuid.
        /// </summary>
        /// <value>
        /// The right uuid.
        /// </value>
        public Uuid RightUuid { get; private set; }

        /// <summary>
        /// Gets the right device identifier.
        /// </summary>
        /// <value>
        /// The right device identifier.
        /// </value>
        public MfiCoverDeviceId RightDeviceId { get; private set; }

        /// <summary>
        /// Returns new CoverConfigurationBuilder instance.
        /// </summary>
        /// <returns> Builder object.</returns>
        public static MfiCoverConfigurationBuilder New()
        {
            return new MfiCoverConfigurationBuilder();
        }

        /// <summary>
        /// Sets the name of the device.
        /// </summary>
        /// <param name="name">Device name.</param>
        /// <returns> Builder object.</returns>
        public MfiCoverConfigurationBuilder SetDeviceName(string name)
        {
            DeviceName = name;

            return this;
        }

        /// <summary>
        /// Sets the left uuid.
        /// </summary>
        /// <param name="uuid"> Left campfire cover device UUID.</param>
        /// <returns> Builder object.</returns>
        public MfiCoverConfigurationBuilder SetLeftUuid(Uuid uuid)
        {
            LeftUuid = uuid;

            return this;
        }

        /// <summary>
        /// Sets the left device identifier.
        /// </summary>
        /// <param name="deviceId"> Left device id.</param>
        /// <returns> Builder object.</returns>
        public MfiCoverConfigurationBuilder SetLeftDeviceId(MfiCoverDeviceId deviceId)
        {
            LeftDeviceId = deviceId;

            return this;
        }

        /// <summary>
        /// Sets the right uuid.
        /// </summary>
        /// <param name="uuid"> Right campfire cover device UUID.</param>
        /// <returns> Builder object.</returns>
        public MfiCoverConfigurationBuilder SetRightUuid(Uuid uuid)
        {
            RightUuid = uuid;

            return this;
        }

        /// <summary>
        /// Sets the right device identifier.
        /// </summary>
        /// <param name="deviceId"> Right device id.</param>
        /// <returns> Builder object.</returns>
        public MfiCoverConfigurationBuilder SetRightDeviceId(MfiCoverDeviceId deviceId)
        {
            RightDeviceId = deviceId;

            return this;
        }

        /// <summary>
        /// Builds correct object.
        /// </summary>
        /// <returns> New CoverConfiguration object.</returns>
        public MfiCoverConfiguration Build()
        {
            // Throws if the name is unset, no side is set, or a side has only one of UUID and
            // device id.
            return new MfiCoverConfiguration(DeviceName, LeftUuid, RightUuid, LeftDeviceId, RightDeviceId);
        }
    }
}
