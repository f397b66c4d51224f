/*
 * Chaining modes a symmetric block cipher can be built with.
 */
namespace Dradedor.Core.Utility.Common.Contracts.Cipher
{
    public enum BlockCipherMode
    {
        CBC,
        ECB,
    }
}
