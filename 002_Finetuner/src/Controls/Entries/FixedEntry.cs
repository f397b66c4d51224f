namespace Finetuner.Controls.Entries
{
    /// <summary>
    /// An entry whose font size is kept as set (not scaled by the platform's text size); it has the
    /// border colour of ExtendedEntry.
    /// </summary>
    public class FixedEntry : ExtendedEntry
    {
    }
}
