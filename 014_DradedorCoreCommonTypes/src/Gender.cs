/*
 * Gender choices; Other is zero and therefore the default value.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum Gender
    {
        Other,
        Female,
        Male,
    }
}
