/*
 * AES-128 in ECB mode with a settable 16-byte key, encrypting and decrypting byte arrays.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common.Encryption
{
    public interface IAes128EcbEncryptionProvider
    {
        byte[] Key { get; set; }

        byte[] Encrypt(byte[] input);

        byte[] Decrypt(byte[] input);
    }
}
