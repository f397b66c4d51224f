/*
 * Immutable record of a hearing aid's type, delay in milliseconds and model; the constructor
 * stores each argument in a get-only property without any checks.
 */
using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Hardware.Contracts.Patients
{
    public class HearingAidInformation
    {
        public HearingAidInformation(HearingAidType type, double delayMilliseconds, string model)
        {
            Type = type;
            DelayMilliseconds = delayMilliseconds;
            Model = model;
        }

        public HearingAidType Type { get; }
        public double DelayMilliseconds { get; }
        public string Model { get; }
    }
}
