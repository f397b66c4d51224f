/*
 * Kinds of hardware interface coil, numbered from zero.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum HardwareInterfaceCoilType
    {
        Dib2Coil, //Digitizer Interface 2
        Dib2I100Coil,
        EcbCoil,
        EcbXCoil,
    }
}
