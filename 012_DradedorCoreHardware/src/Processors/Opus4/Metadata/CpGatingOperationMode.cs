/*
 * Int-backed Cp gating modes: Off 0 and four others numbered 1 to 4.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum CpGatingOperationMode : int
    {
        Off = 0,
        On = 1,
        Syllable = 2,
        Gap = 3,
        F0 = 4
    }
}
