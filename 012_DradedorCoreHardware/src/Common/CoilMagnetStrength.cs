/*
 * Byte-backed coil magnet strength codes whose values are not contiguous, skipping 4 and 6 to 8.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum CoilMagnetStrength : byte
    {
        Standard = 1,            
        Strong = 2,              
        SuperStrong = 3,         
        Weak = 5,
        Other = 9,
        Unknown = 10
    }
}
