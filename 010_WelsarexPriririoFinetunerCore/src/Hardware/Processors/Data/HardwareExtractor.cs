using System;
using CoreImplantType = Dradedor.Core.CommonTypes.ImplantType;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    /// <summary>Maps the hardware layer's types to the Finetuner's, by name.</summary>
    internal static class HardwareExtractor
    {
        public static ImplantType FromCore(CoreImplantType implantType)
        {
            // Matches by member name, case-sensitive, not by numeric value; a core name with no
            // Finetuner counterpart throws.
            return Enum.TryParse(implantType.ToString(), out ImplantType result)
                ? result
                : throw new ArgumentOutOfRangeException(nameof(implantType), implantType, null);
        }
    }
}
