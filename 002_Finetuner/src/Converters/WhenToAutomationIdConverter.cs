namespace Finetuner.Converters
{
    /// <summary>
    /// Builds an automation id from a goal-history time filter value and AdditionalSuffix, as <see cref="ResultToAutomationIdConverter"/> does for the result filter.
    /// </summary>
    public class WhenToAutomationIdConverter : ResultToAutomationIdConverter
    {
    }
}
