/*
 * Hearing aid types as codes starting at 1; zero has no name.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum HearingAidType
    {
        BehindTheEar = 1,
        InTheEar,
        InTheCanal,
        CompletelyInTheCanal,
        ReceiverInTheEar,
        Other = 9,
    }
    //Codes 6-8 not used
}
