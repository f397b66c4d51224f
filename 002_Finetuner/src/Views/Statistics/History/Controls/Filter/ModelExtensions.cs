/*
 * Turns the goal-history result filter choice into a nullable achieved flag and into labels for
 * the filter UI. ToIsAchieved maps None to null, meaning no filter on outcome, Achieved to true
 * and NotAchieved to false. ResultModel wraps one Result, picks its localized label, and
 * DisplayTextSelected inserts that label into a formatted resource string.
 */
namespace Finetuner.Views.Statistics.History.Controls.Filter
{
    public static class ResultExtensions
    {
        /// <summary>
        /// Any value outside the three named members also yields null, so it filters like None.
        /// </summary>
        public static bool? ToIsAchieved(this Result resultEnum)
        {
            switch (resultEnum)
            {
                case Result.None:
                    return null;
                case Result.Achieved:
                    return true;
                case Result.NotAchieved:
                    return false;
                default:
                    return null;
            }
        }
    }

    public class ResultModel
    {
        #region Properties

        public Result Result { get; }

        public string DisplayText
        {
            get
            {
                switch (Result)
                {
                    case Result.None:
                        return Resource.AppResource.General_All_txt;
                    case Result.Achieved:
                        return Resource.AppResource.StatisticsPage_Goal_History_Filter_Achieved_Goals_txt;
                    case Result.NotAchieved:
                        return
                            Resource.AppResource.StatisticsPage_Goal_History_Filter_Not_Achieved_Goals_txt;
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The label fills the first placeholder of the format resource; an unrecognized Result
        /// puts an empty label into that text.
        /// </summary>
        public string DisplayTextSelected => string.Format(
            Resource.AppResource.StatisticsPage_Goal_History_Filter_Result_Value_txt, DisplayText);

        #endregion

        public ResultModel(Result result)
        {
            Result = result;
        }
    }
}
