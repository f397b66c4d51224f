/*
 * Maps an EarSide to the Dradedor core EarSide by casting its underlying numeric value.
 */
using Welsarex.Asgard.Backend.Models.Common;

namespace Finetuner.Models
{
    static class EarSideConverter
    {
        public static Dradedor.Core.CommonTypes.EarSide ToDradedorCoreEarSide(EarSide earSide) => (Dradedor.Core.CommonTypes.EarSide)earSide;
    }
}
