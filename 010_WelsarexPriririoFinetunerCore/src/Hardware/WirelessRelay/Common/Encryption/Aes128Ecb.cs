using System.Security.Cryptography;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Encryption
{
    /// <summary>
    /// AES-128 in ECB mode without padding: whole 16-byte blocks in, the same number out.
    /// </summary>
    public class Aes128Ecb : IAes128EcbEncryptionProvider
    {
        public byte[] Key { get; set; }

        public byte[] Encrypt(byte[] input) => Transform(input, true);

        public byte[] Decrypt(byte[] input) => Transform(input, false);

        private byte[] Transform(byte[] input, bool encrypt)
        {
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                // Without padding the input length must be a multiple of 16 or TransformFinalBlock
                // throws; 32 bytes in give 32 bytes out.
                aes.Padding = PaddingMode.None;
                aes.KeySize = 128;
                // Key is read on every call, so a new Key applies from the next Encrypt or
                // Decrypt.
                aes.Key = Key;
                using (var transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(input, 0, input.Length);
                }
            }
        }
    }
}
