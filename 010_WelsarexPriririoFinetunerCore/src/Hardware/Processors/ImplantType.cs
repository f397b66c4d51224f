/*
 * Implant models numbered from 1 in declaration order, C41 = 1 through Waikiki = 16; zero is
 * unnamed, so default(ImplantType) matches no model.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
    public enum ImplantType
    {
        C41 = 1,
        C40H,
        C40,
        C40Plus,
        Pulsar,
        Sonata,
        FL2,
        Rim,
        Athena,
        C1,
        EpicCit,
        EpicSti,
        Gamma,
        Helmholtz,
        ND,
        Waikiki
    }
}
