/*
 * Builds the achievement message from a level and goal type. It has four parts: a first line
 * chosen by level, the translated goal type name, a blank line, and a closing line.
 */
using System;

using Finetuner.Extensions.Goal;
using Finetuner.Models.Goal;
using Finetuner.Resource;

namespace Finetuner.ViewModels.Dialogs.AchievementDialog.Extensions
{
    public static class LevelOfAchievementExtensions
    {
        public static string ToAchievementReachedMessage(this LevelOfAchivement levelOfAchivement, DataLoggingType goalType)
        {
            // LevelNine is checked before the main-level test, so it always gets its own first and
            // closing lines, whatever IsMainLevel returns for it.
            bool isLastSubLevel = levelOfAchivement == LevelOfAchivement.LevelNine;
            bool isMainLevel = levelOfAchivement.IsMainLevel();
            var levelIntValue = levelOfAchivement.ToMainLevelIntValue();

            var firstLine = isLastSubLevel
                ? AppResource.StatisticsPage_Goal_Achievement_LastSubLevel_1_txt
                : isMainLevel
                    ? string.Format(AppResource.StatisticsPage_Goal_Achievement_NewLevel_txt, levelIntValue)
                    : string.Format(AppResource.StatisticsPage_Goal_Achievement_SubLevel_1_txt, levelIntValue);

            var goalMetricTypeName = goalType.ToTranslatedName();
            var paragraphGoalMetricTypeLine = goalMetricTypeName;

            var lastParagraphLine = isLastSubLevel
                ? AppResource.StatisticsPage_Goal_Achievement_LastSubLevel_2_txt
                : AppResource.StatisticsPage_Goal_Achievement_SubLevel_2_txt;

            // For example, a main level yields "NewLevel text (with its number)", NewLine, the
            // goal name, NewLine, NewLine, then the SubLevel_2 text.
            return firstLine + Environment.NewLine + paragraphGoalMetricTypeLine + Environment.NewLine + Environment.NewLine + lastParagraphLine;
        }
    }
}
