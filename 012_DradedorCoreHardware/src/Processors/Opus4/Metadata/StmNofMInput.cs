/*
 * Int-backed Stm NofM input codes from Envelope 0 to CurrentValue 3.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum StmNofMInput : int
    {
        Envelope = 0,
        NrGain = 1,
        Maplaw = 2, 
        CurrentValue = 3
    }
}
