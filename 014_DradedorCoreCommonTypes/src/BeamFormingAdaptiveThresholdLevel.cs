namespace Dradedor.Core.CommonTypes
{
    /// <summary>
    /// BeamFormingAdaptiveThresholdLevel should have the same values as Level in BeamFormingAdaptive. 
    /// </summary>
    public enum BeamFormingAdaptiveThresholdLevel
    {
        /// <summary>
        /// Value 1 is left unused, so a cast from 1 gives an undefined member.
        /// </summary>
        Low,
        High = 2,
        Automatic,
        MusicAndSpeechInNoise,
    }
}
