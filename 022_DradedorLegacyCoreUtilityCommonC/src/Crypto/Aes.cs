using System.Security.Cryptography;

namespace Dradedor.Legacy.Core.Utility.Common.Crypto
{
    /// <summary>AES in CBC mode with PKCS7 padding.</summary>
    public static class Aes
    {
        /// <summary>
        /// Aes.Create() defaults to CBC and PKCS7. The key must be 16, 24 or 32 bytes and the IV
        /// 16. Padding always adds bytes, so 16 bytes in give 32 out.
        /// </summary>
        public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            using (var encryptor = aes.CreateEncryptor(key, iv))
                return encryptor.TransformFinalBlock(data, 0, data.Length);
        }

        /// <summary>
        /// This throws CryptographicException when the padding does not check out, which a wrong
        /// key usually causes.
        /// </summary>
        public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            using (var decryptor = aes.CreateDecryptor(key, iv))
                return decryptor.TransformFinalBlock(data, 0, data.Length);
        }
    }
}
