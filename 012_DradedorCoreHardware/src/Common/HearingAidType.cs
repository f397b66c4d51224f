/*
 * Byte-backed hearing aid type codes: None is zero, five styles take 1 to 5, and Other is 9.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum HearingAidType : byte 
    { 
        None = 0,
        BehindTheEar = 1, 
        InTheEar = 2,
        InTheCanal = 3, 
        CompletelyInTheCanal = 4, 
        ReceiverInTheEar = 5,
        Other = 9
    }
}
