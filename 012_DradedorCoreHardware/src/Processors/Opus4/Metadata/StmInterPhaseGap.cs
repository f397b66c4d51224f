namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    /// <summary>
    /// Explicit codes 0 to 3. Code 0 is limited by the comment to one implant type.
    /// </summary>
    public enum StmInterPhaseGap : int
    {
        Ipg2_1 = 0,     // this is only possible with SYNCHRONY implants
        Ipg10 = 1,
        Ipg20 = 2,
        Ipg30 = 3
    }
}
