/*
 * Base for writers that load one encrypted firmware image onto a device. The public Write decrypts
 * the stored image with the key and IV from the given key store, then passes the plain bytes, the
 * target revision and the session to the device-specific override.
 */
using Dradedor.Core.Hardware.HardwareAccess;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Cipher;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.FirmwareUpdate
{
    internal abstract class FirmwareWriter
    {
        private readonly int targetRevision;
        private readonly byte[] cipherImage;
        private readonly HardwareSession hardwareSession;

        /// <summary>
        /// Implementations receive the already decrypted image and never see the encrypted bytes.
        /// </summary>
        protected abstract void Write(HardwareSession hardwareSession, byte[] plainFirmwareImage, int targetVersion);

        protected FirmwareWriter(int targetRevision, byte[] cipherImage, HardwareSession hardwareSession)
        {
            this.targetRevision = targetRevision;
            this.cipherImage = cipherImage;
            this.hardwareSession = hardwareSession;
        }

        /// <summary>
        /// Decryption happens again on every call, and the key store is only read here, not when
        /// the writer is built.
        /// </summary>
        public void Write(IKeyStore keyStore)
        {
            Write(hardwareSession, GetPlainFirmware(keyStore), targetRevision);
        }

        private byte[] GetPlainFirmware(IKeyStore keyStore)
        {
            var key = keyStore.GetKey();
            var iv = keyStore.GetIv();

            // AES with a 128-bit key in CBC mode and PKCS7 padding, so a key or IV that does not
            // match the image makes decryption fail before anything is written.
            var cipher = SymmetricCipherFactory.AES(128, key, iv, BlockCipherMode.CBC, BlockPaddingMode.PKCS7);

            return cipher.Decrypt(cipherImage);
        }
    }
}
