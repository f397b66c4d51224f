/*
 * Byte-backed volume mode, with IBK as 0 and RTI as 1.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum VolumeMode : byte
    {
        IBK = 0,
        RTI = 1
    };
}
