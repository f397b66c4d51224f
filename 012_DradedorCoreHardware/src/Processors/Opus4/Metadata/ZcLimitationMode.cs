/*
 * Int-backed Zc limitation modes numbered 0 to 3, with Upperbound first.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum ZcLimitationMode : int
    {
        Upperbound = 0,
        CenterFrequencyNextChannel = 1,
        UpperboundNextChannel = 2,
        FsHalf = 3
    }
}
