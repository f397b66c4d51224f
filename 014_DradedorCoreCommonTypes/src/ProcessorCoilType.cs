/*
 * Processor coil types; four extra names alias DCoilT or DCoil and share their values.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum ProcessorCoilType
    {
        DCoil,
        DCoilT,
        BalconyCoil,
        NativeSolid,
        TouchIntegrated,
        MagicCoilOnTheRun,
        D_Coil_T = DCoilT,
        DCOIL_T = DCoilT,
        DCoilR = DCoil,
        BW_DCOIL = DCoil,
    }
}
