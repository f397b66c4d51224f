/*
 * Converts implant types between the app model, the backend and the finetuner core enums by plain
 * casts, so each pair must share underlying numbers; a value with no counterpart passes through as
 * an undefined enum value instead of failing.
 */
using Welsarex.Asgard.Backend.Models.Common;

namespace Finetuner.Models
{
    public static class ImplantTypeConverter
    {
        public static Welsarex.Asgard.Backend.Models.Common.ImplantType ToBackendProcessorImplantType(ImplantType implantType)
        {
            return (Welsarex.Asgard.Backend.Models.Common.ImplantType)implantType;
        }

        public static Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ImplantType ToFineTuneCoreImplantType(Welsarex.Asgard.Backend.Models.Common.ImplantType implantType)
        {
            return (Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ImplantType)implantType;
        }

        public static Models.ImplantType FromFineTunerCoreImplantType(Welsarex.Priririo.Finetuner.Core.Hardware.Processors.ImplantType implantType)
        {
            return (Models.ImplantType)implantType;
        }
    }
}
