/*
 * Base for firmware packages that keep their image encrypted. The public Write takes the key
 * store's key and IV, passes them with the cipher image to Aes.Decrypt, and hands the resulting
 * plain bytes to the subclass's protected Write, which performs the device transfer. The remaining
 * properties describe target version, revisions and target devices.
 */
using System.Collections.Generic;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Utility.Common.Crypto;

namespace Dradedor.Legacy.Core.Hardware.Contracts.FirmwareUpdate
{
    public abstract class Firmware : IFirmware
    {
        /// <summary>
        /// The plain image is produced only inside GetPlainFirmware for each Write call and is
        /// never kept in a field.
        /// </summary>
        private readonly byte[] cipherImage;

        protected Firmware(string description,
            byte[] cipherImage,
            int targetVersion,
            IList<int> sourceDeviceRevisions,
            int targetDeviceRevision,
            List<IDeviceDescriptor> targetDevices)
        {
            this.cipherImage = cipherImage;
            Description = description;
            TargetVersion = targetVersion;
            TargetDeviceRevision = targetDeviceRevision;
            SourceDeviceRevisions = sourceDeviceRevisions;
            TargetDevices = targetDevices;
        }

        public List<IDeviceDescriptor> TargetDevices { get; }
        public int TargetVersion { get; }
        public int TargetDeviceRevision { get; }
        public IList<int> SourceDeviceRevisions { get; }
        public string Description { get; }

        private byte[] GetPlainFirmware(IKeyStore keyStore)
        {
            var key = keyStore.GetKey();
            var iv = keyStore.GetIv();
            return Aes.Decrypt(cipherImage, key, iv);
        }

        public void Write(IHardwareSession hardwareSession, IKeyStore keyStore)
        {
            Write(hardwareSession, GetPlainFirmware(keyStore));
        }

        /// <summary>
        /// Subclasses receive only the decrypted image and never see the key store.
        /// </summary>
        protected abstract void Write(IHardwareSession hardwareSession, byte[] plainFirmwareImage);
    }
}
