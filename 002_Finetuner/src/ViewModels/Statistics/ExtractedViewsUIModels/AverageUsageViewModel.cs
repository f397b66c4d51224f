/*
 * Holds three per-day usage averages in hours: overall, speech in quiet and speech in noise. All
 * are set once by the constructor and are read-only afterwards, so changed values need a new
 * instance.
 */
using Welsarex.Core.Data;

namespace Finetuner.ViewModels.Statistics.ExtractedViewsUIModels
{
    public class AverageUsageViewModel : BaseModel
    {
		/// <summary>
		/// The constructor takes quiet before noise, so callers must pass the arguments in that
		/// order.
		/// </summary>
		public AverageUsageViewModel(double averageUsagePerDayInHours,
		                             double speechInQuietAveragePerDayInHours,
		                             double speechInNoiseAveragePerDayInHours)
		{
			AverageUsagePerDayInHours = averageUsagePerDayInHours;
			SpeechInNoiseAveragePerDayInHours = speechInNoiseAveragePerDayInHours;
			SpeechInQuietAveragePerDayInHours = speechInQuietAveragePerDayInHours;
		}

		public double AverageUsagePerDayInHours { get; }

        public double SpeechInQuietAveragePerDayInHours { get; }

        public double SpeechInNoiseAveragePerDayInHours { get; }
    }
}
