/*
 * Int-backed AMS band configuration codes, with NineBandsDefault as 0 and the others 1 to 3.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum AmsOperationMode : int
    {
        NineBandsDefault = 0,
        SevenBandsConfig1 = 1,
        EightBandsConfig1 = 2,
        SevenBandsLegacy = 3
    }
}
