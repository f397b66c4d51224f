/*
 * Defines string constants for protection kinds, where each value equals its own member name.
 */
namespace Dradedor.Legacy.Core.Utility.Common.Crypto
{
    /// <summary>
    /// Constant examples declaring protection types.
    /// </summary>
    public static class ProtectionType
    {
        /// <summary>
        /// Because nameof is used, renaming a member also changes its string value.
        /// </summary>
        public const string Firmware = nameof(Firmware);

        public const string DescriptiveDataEncryption = nameof(DescriptiveDataEncryption);

        public const string DescriptiveDataVerification = nameof(DescriptiveDataVerification);
    }
}
