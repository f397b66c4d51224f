/*
 * Byte order with Little = 0 and Big = 1; the other names alias these two.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common
{
    public enum Endianness
    {
        Little = 0,
        Big = 1,
        LittleEndian = Little,
        BigEndian = Big,
        Left = Little
        
    }
}
