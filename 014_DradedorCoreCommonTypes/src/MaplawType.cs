/*
 * Map law types with explicit codes 1, 3 and 4; no member has code 2.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum MaplawType
    {
        Logarithmic = 1,
        SshapedClassic = 3,
        SShaped = 4,
    }
}
