/*
 * Int-backed volume modes; IBK 0 and RTI 1 match VolumeMode, and Linear 2 is added.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum MapVolumeOperationMode : int
    {
        IBK = 0,
        RTI = 1,
        Linear = 2
    }
}
