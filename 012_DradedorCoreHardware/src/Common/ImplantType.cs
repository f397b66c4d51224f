/*
 * Byte-backed implant type codes, numbered implicitly from None at 0 to TICI at 9.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum ImplantType : byte
    {
        None,
        C41,
        C40H,
        C40,
        C40Plus,
        Pulsar,
        Sonata,
        FL2,
        Rim,
        TICI
    }
}
