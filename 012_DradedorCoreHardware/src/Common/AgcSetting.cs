/*
 * Byte-backed AGC setting codes: AGCOff is 0, and the others run from 1 to 4.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum AgcSetting : byte
    {
        AGCOff = 0,
        AGC3_5 = 1,			
        AGC3   = 2,			
        AGC2_5 = 3,			
        AGC2   = 4
    };
}
