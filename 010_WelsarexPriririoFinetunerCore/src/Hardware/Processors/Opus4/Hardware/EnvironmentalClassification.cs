namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Hardware
{
    /// <summary>
    /// The environment classes of the Opus 4 long-term power estimation, one slot each; Noisy is
    /// the highest.
    /// </summary>
    public enum EnvironmentalClassification
    {
        Quiet,
        Moderate,
        Speech,
        SpeechInNoise,
        Noisy
    }
}
