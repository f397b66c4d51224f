namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{

    /// <summary>
    /// Coarse processor family, as grouped by the comments on each value.
    /// </summary>
    public enum ProcessorTypeBasedOnId
    {
        Opus3, // Wi2 and Wi2p
        Opus4, // Wi3
        ButtonProcessor3, // Wi3 BP3
        Opus4Eas
    }
}
