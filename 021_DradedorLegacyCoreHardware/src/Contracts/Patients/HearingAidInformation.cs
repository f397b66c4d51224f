/*
 * Describes a hearing aid, as used by Patient for its optional contralateral entry: a type, a
 * delay in milliseconds stored as a double, and a model name.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Patients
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
