/*
 * Volume modes; IBK and RTI are set explicitly to 0 and 1, and the rest continue from 2.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum VolumeMode
    {
        IBK = 0,
        RTI = 1,
        Linear,
        Ingegneria,
        PulseAmplitude,
        TotalPulseWidth,
    }
}
