namespace Finetuner.Models.Goal
{
    /// <summary>
    /// The different types of data logger for goals
    /// </summary>    
    public enum DataLoggingType
    {
        /// <summary>
        /// The average audio delivery time per day
        /// </summary>
        AverageUsagePerDayInHours,

        /// <summary>
        /// The average speech listening time in noise per day
        /// </summary>
        SpeechInNoiseAveragePerDayInHours,

        /// <summary>
        /// The average speech listening time in quiet per day
        /// </summary>
        SpeechInQuietAveragePerDayInHours,
    }
}
