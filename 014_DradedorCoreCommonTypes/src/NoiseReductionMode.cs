/*
 * Noise reduction modes; Disabled is another name for Off.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum NoiseReductionMode
    {
        Off,
        Mild,
        Strong,
        Comfort,
        Moderate,
        Disabled = Off,
    }
}
