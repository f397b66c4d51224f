namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    /// <summary>
    /// State of one measured hearing level, stored per frequency in an audiogram record.
    /// </summary>
    public enum AudiogramHearingLevelState : byte
    {
        Responsive,
        Unresponsive,
        MaskedResponsive,
        MaskedUnresponsive
    }
}
