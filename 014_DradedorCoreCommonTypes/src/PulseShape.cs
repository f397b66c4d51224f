/*
 * Pulse shape choices, numbered implicitly from zero.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum PulseShape
    {
        Biphasic,
        Triphasic,
        Monophasic,
        Rectangular,
        BalancedBiphasic,
    }
}
