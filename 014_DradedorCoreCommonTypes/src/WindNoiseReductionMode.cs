/*
 * Wind noise reduction modes; Disabled is another name for Off.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum WindNoiseReductionMode
    {
        Off,
        Mild,
        Strong,
        Auto,
        Moderate,
        Disabled = Off,
    }
}
