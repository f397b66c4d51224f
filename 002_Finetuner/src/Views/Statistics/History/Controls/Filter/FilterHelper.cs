/*
 * Filter choices for history by result and by time span; None is zero in both.
 */
namespace Finetuner.Views.Statistics.History.Controls.Filter
{
	public enum Result
	{
		None,
		Achieved,
		NotAchieved,
	}

	public enum When
	{
		None,
		LastYear,
		LastThreeYears,
		LastFiveYears,
		LastSevenYears,
	}
}
