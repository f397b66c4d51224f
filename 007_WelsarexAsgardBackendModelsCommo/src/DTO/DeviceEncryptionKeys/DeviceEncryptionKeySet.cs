namespace Welsarex.Asgard.Backend.Models.DTO.DeviceEncryptionKeys
{
    public class DeviceEncryptionKey
    {
        public byte[] PublicKey { get; set; }
    }

    public class DeviceEncryptionKeySet
    {
        /// <summary>
        /// Only the public key is carried here, keyed by what it verifies.
        /// </summary>
        public DeviceEncryptionKey DescriptiveDataVerification { get; set; }
    }
}
