/*
 * Beam forming mode choices; Omnidirectional is another name for Omni.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum BeamFormingMode
    {
        Omni,
        Fixed,
        Adaptive,
        Directional,
        Automatic,
        Omnidirectional = Omni,
    }
}
