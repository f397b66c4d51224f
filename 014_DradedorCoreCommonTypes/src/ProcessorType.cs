namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// Numbering starts at 1; the Opus4, Button3 and EAS groups are listed in
    /// ProcessorTypeExtensions and must be updated with new members.
    /// </summary>
    public enum ProcessorType
    {    
        TempoPlus = 1,
        TempoPlusFsp,
        TempoPlusPlus,
        ButtonProcessor,
        Opus3,
        Opus3Eas,
        ButtonProcessor2,
        Opus4Me1510,
        Opus4Me1511,
        Opus4Me1512,
        Opus4Me1513,
        Opus4EasMe1520,
        Opus4EasMe1521,
        Opus4EasMe1522,
        Opus4EasMe1523,
        ButtonProcessor3Me1550,
        ButtonProcessor3Me1551,
        ButtonProcessor3Me1552,
        ButtonProcessor3Me1553,
    }
}
