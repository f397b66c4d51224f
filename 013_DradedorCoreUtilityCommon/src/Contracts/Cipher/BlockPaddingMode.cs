/*
 * Padding schemes a block cipher applies to fill the last block.
 */
namespace Dradedor.Core.Utility.Common.Contracts.Cipher
{
    public enum BlockPaddingMode
    {
        None,
        PKCS7,
        Zeros,
        ANSIX923,
        ISO10126,
    }
}
