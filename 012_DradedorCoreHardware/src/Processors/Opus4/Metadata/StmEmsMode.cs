/*
 * Int-backed Stm EMS modes: Off 0 and four rate or compression variants numbered 1 to 4.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum StmEmsMode : int
    {
        Off = 0,
        Normal_5kHz = 1, 
        Normal_20kHz = 2, 
        ALawCompressed_5kHz = 3, 
        ALawCompressed_20kHz = 4
    }
}
