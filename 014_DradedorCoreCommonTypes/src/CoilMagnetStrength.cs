/*
 * Coil magnet strengths stored as explicit codes with gaps; zero has no name.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum CoilMagnetStrength
    {
        Standard = 1,
        Strong = 2,
        SuperStrong = 3,
        Weak = 5,
        Other = 9,
        Unknown = 10,
    }
}
