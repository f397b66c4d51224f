/*
 * Int-backed Stm implant types numbered 0 to 6, with numbers that differ from ImplantType.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum StmImplantType : int
    {
        C40 = 0,
        C40PLUS = 1,
        CONCERTO = 2,
        PULSAR = 3,
        SONATA = 4,
        SYNCHRONY = 5,
        FUTURE = 6
    }
}
