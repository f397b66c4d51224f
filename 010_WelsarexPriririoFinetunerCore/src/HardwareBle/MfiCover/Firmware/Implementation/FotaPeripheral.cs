/*
 * Wraps a BLE peripheral as an EnhancedPeripheral. During its setup step it encrypts the link,
 * finds the firmware-update service, and reads version and identity characteristics into read-only
 * properties. FotaUpdate.Run builds one from an existing peripheral and replaces ServiceUuid with
 * the UUID from the FOTA image before establishing the connection. It then reads these properties.
 * Each characteristic is optional: a missing or failing one leaves its property null while the
 * rest are still read, and only a missing service stops setup with an exception.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
    using System;
    using System.Threading;
    using Arendi.BleLibrary;
    using Arendi.BleLibrary.Extention;
    using Arendi.BleLibrary.Remote;

    public class FotaPeripheral : EnhancedPeripheral
    {
        /// <summary>
        /// Default service UUID. The five characteristic UUIDs below are looked up inside whichever
        /// service ServiceUuid names, which is not necessarily this one.
        /// </summary>
        private static string ServiceUuidDefault = "b2152466-d600-11e8-9f8b-f2801f1b9fd1";
        private static string CharacteristicUuidDeviceId = "b2152466-d602-11e8-9f8b-f2801f1b9fd1";
        private static string CharacteristicUuidBootloaderVersion = "b2152466-d603-11e8-9f8b-f2801f1b9fd1";
        private static string CharacteristicUuidBleStackVersion = "b2152466-d604-11e8-9f8b-f2801f1b9fd1";
        private static string CharacteristicUuidApplicationVersion = "b2152466-d605-11e8-9f8b-f2801f1b9fd1";
        private static string CharacteristicUuidFotaBuildId = "b2152466-d606-11e8-9f8b-f2801f1b9fd1";
        private string _serviceUuid = ServiceUuidDefault;
        private byte[] _deviceId;
        private FirmwareVersion _bootloaderVersion;
        private FirmwareVersion _bleStackVersion;
        private FirmwareVersion _applicationVersion;
        private byte[] _fotaBuildId;

        public string ServiceUuid
        {
            get
            {
                return _serviceUuid;
            }
            set
            {
                _serviceUuid = value;
            }
        }

        /// <summary>
        /// Hides the base Uuid behind its string form. Code typed as FotaPeripheral gets a string,
        /// while code using the base type still gets the Uuid object.
        /// </summary>
        public new string Uuid
        {
            get
            {
                return base.Uuid.ToString();
            }
        }

        public byte[] DeviceId
        {
            get
            {
                return _deviceId;
            }
            private set
            {
                _deviceId = value;
            }
        }

        public FirmwareVersion BootloaderVersion
        {
            get
            {
                return _bootloaderVersion;
            }
            private set
            {
                _bootloaderVersion = value;
            }
        }

        public FirmwareVersion BleStackVersion
        {
            get
            {
                return _bleStackVersion;
            }
            private set
            {
                _bleStackVersion = value;
            }
        }

        public FirmwareVersion ApplicationVersion
        {
            get
            {
                return _applicationVersion;
            }
            private set
            {
                _applicationVersion = value;
            }
        }

        public byte[] FotaBuildId
        {
            get
            {
                return _fotaBuildId;
            }
            private set
            {
                _fotaBuildId = value;
            }
        }

        /// <summary>
        /// The field initializer already sets the default service UUID, so this constructor needs
        /// no explicit assignment.
        /// </summary>
        public FotaPeripheral(Uuid uuid) : base(uuid)
        {
            Initialize();
        }

        public FotaPeripheral(IPeripheral peripheral) : base(peripheral)
        {
            _serviceUuid = ServiceUuidDefault;

            Initialize();
        }

        private void Initialize()
        {
            // Each constructor applies both of these settings through this helper.
            this.Mode = PeripheralMode.ProximityBonded;
            this.RssiInterval = -50;
        }

        /// <summary>
        /// Overrides the base setup step and returns null instead of an UpdateSetup. FotaUpdate
        /// builds its own UpdateSetup and passes it to Update.
        /// </summary>
        protected override UpdateSetup Initialize(CancellationToken cancellationToken = default(CancellationToken))
        {
            var supportMitm = true;

            try
            {
                // Requests an encrypted link with MITM protection and a 5000 ms timeout. Any
                // failure is only logged as a warning, and setup carries on.
                Peripheral.Encrypt(supportMitm, 5000, cancellationToken);
            }
            catch (Exception ex)
            {
                this.Log.Warn("Encryption failed.", ex);
            }

            // The UUID is lowercased before the lookup. A null result ends setup with the
            // exception below, which is the only failure in this method that stops it.
            var service = Peripheral.FindService(ServiceUuid.ToLower());

            if (service == null)
            {
                this.Log.Error("Service not found.");
                throw new Exception("Service not found.");
            }

            // GetCharacteristic results may be null. Each read below checks for that and runs in
            // its own try block, so a missing or failing characteristic leaves only its own
            // property null.
            var characteristicDeviceId = service.GetCharacteristic(CharacteristicUuidDeviceId);
            var characteristicBootloaderVersion = service.GetCharacteristic(CharacteristicUuidBootloaderVersion);
            var characteristicBleStackVersion = service.GetCharacteristic(CharacteristicUuidBleStackVersion);
            var characteristicApplicationVersion = service.GetCharacteristic(CharacteristicUuidApplicationVersion);
            var characteristicFotaBuildId = service.GetCharacteristic(CharacteristicUuidFotaBuildId);

            try
            {
                if (characteristicDeviceId != null)
                {
                    this.DeviceId = characteristicDeviceId.ReadData();
                }
            }
            catch (Exception)
            {
                //allow older versions to fail here
            }

            try
            {
                if (characteristicBootloaderVersion != null)
                {
                    // FirmwareVersion is built from the raw bytes, and a parse error there is
                    // swallowed the same way as a read error.
                    this.BootloaderVersion = new FirmwareVersion(characteristicBootloaderVersion.ReadData());
                }
            }
            catch (Exception)
            {
                //allow older versions to fail here
            }

            try
            {
                if (characteristicBleStackVersion != null)
                {
                    this.BleStackVersion = new FirmwareVersion(characteristicBleStackVersion.ReadData());
                }
            }
            catch (Exception)
            {
                //allow older versions to fail here
            }

            try
            {
                if (characteristicApplicationVersion != null)
                {
                    this.ApplicationVersion = new FirmwareVersion(characteristicApplicationVersion.ReadData());
                }
            }
            catch (Exception)
            {
                //allow older versions to fail here
            }

            try
            {
                if (characteristicFotaBuildId != null)
                {
                    this.FotaBuildId = characteristicFotaBuildId.ReadData();
                }
            }
            catch (Exception)
            {
                //allow older versions to fail here
            }

            return null;
        }
    }
}
