/*
 * Implant models, with None as the zero default.
 */
namespace Finetuner.Models
{
    public enum ImplantType
    {
        None,
        C41,
        C40H,
        C40,
        C40Plus,
        Pulsar,
        Sonata,
        FL2,
        Rim
    }
}
