namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// Numbering starts at 1; C41, C40H, C40 and C40Plus are the types that need no serial number.
    /// </summary>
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
        Mi2000
    }
}
