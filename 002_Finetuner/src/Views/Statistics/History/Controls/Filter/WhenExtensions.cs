/*
 * Turns the goal-history time-range filter into a UTC date window and into filter labels.
 * ToStartDate and ToEndDate are read as a pair: each named range gives a start some years back and
 * an end at the current time, while None gives null for both, meaning no date bound. WhenModel
 * wraps one When and builds its localized label, reusing one "last N years" format for 3, 5 and 7.
 */
using System;

namespace Finetuner.Views.Statistics.History.Controls.Filter
{
    public static class WhenExtensions
    {
        public static DateTime? ToStartDate(this When whenEnum)
        {
            // The clock is read on every call, so a start from this method and an end from
            // ToEndDate differ by the time between the two calls. AddYears keeps the time of day
            // and moves a leap day to the 28th when the target year has none.
            var now = DateTime.UtcNow;
            switch (whenEnum)
            {
                case When.LastYear:
                    return now.AddYears(-1);
                case When.LastThreeYears:
                    return now.AddYears(-3);
                case When.LastFiveYears:
                    return now.AddYears(-5);
                case When.LastSevenYears:
                    return now.AddYears(-7);
                case When.None:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Unlike ToStartDate, an unrecognized value is not mapped to null here and gets the
        /// current time as its end.
        /// </summary>
        public static DateTime? ToEndDate(this When whenEnum)
        {
            if (whenEnum == When.None)
                return null;

            return DateTime.UtcNow;
        }
    }

    public class WhenModel
    {
        #region Properties

        public When When { get; }

        public string DisplayText
        {
            get
            {
                switch (When)
                {
                    case When.None:
                        return Resource.AppResource.General_All_txt;
                    case When.LastYear:
                        return Resource.AppResource.StatisticsPage_Goal_History_Filter_Last_Year_txt;
                    case When.LastThreeYears:
                        return string.Format(
                            Resource.AppResource.StatisticsPage_Goal_History_Filter_Last_Years_txt, 3);
                    case When.LastFiveYears:
                        return string.Format(
                            Resource.AppResource.StatisticsPage_Goal_History_Filter_Last_Years_txt, 5);
                    case When.LastSevenYears:
                        return string.Format(
                            Resource.AppResource.StatisticsPage_Goal_History_Filter_Last_Years_txt, 7);
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The label fills the first placeholder of the format resource, so an unrecognized When
        /// yields the surrounding text with an empty label.
        /// </summary>
        public string DisplayTextSelected => string.Format(
            Resource.AppResource.StatisticsPage_Goal_History_Filter_When_Value_txt, DisplayText);

        #endregion

        public WhenModel(When when)
        {
            When = when;
        }
    }
}
