/*
 * Int-backed Zc operation modes numbered 0 to 3, with ZC first.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum ZcOperationMode : int
    {
        ZC = 0,
        Limitation = 1,
        Smoothing = 2,
        Mixture = 3
    }
}
