/*
 * Int-backed lateral configuration, implicitly numbered from RightUnilateral 0 to FactorySettings
 * 4.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum LateralConfiguration : int
    {
        RightUnilateral = 0,
        RightBiLateral,
        LeftBilateral,
        LeftUnilateral,
        FactorySettings
    }
}
