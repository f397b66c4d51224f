/*
 * Int-backed first-phase sign where Anodic is 0 and Cathodic is 1, the opposite of the order in
 * PulsePolarity.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum StmSignumFirstPhase : int
    {
        Anodic = 0,
        Cathodic = 1
    };
}
