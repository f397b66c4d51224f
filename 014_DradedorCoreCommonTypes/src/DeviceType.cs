/*
 * Device kinds; ProcessorCoil shares Coil's value, so the two cannot be told apart.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum DeviceType
    {
        Coil,
        Processor,
        ProcessorCoil = Coil,
    }
}
