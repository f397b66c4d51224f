/*
 * Numbers implant kinds; None is zero, so a default value means no implant.
 */
namespace Welsarex.Asgard.Backend.Models.Common
{
    public enum ImplantType
    {
        None = 0,
        C41 = 1,
        C40H = 2,
        C40 = 3,
        C40Plus = 4,
        Pulsar = 5,
        Sonata = 6,
        FL2 = 7,
        Rim = 8
    }
}
