/*
 * Derives UI values from LevelOfAchivement by treating the levels as groups of three sublevels per
 * main level. It gives a main-level number, a sublevel position, a main-level test and a localized
 * label. It also converts to the backend enum by casting the underlying value.
 */
using Finetuner.Models.Goal;
using Finetuner.Resource;

namespace Finetuner.Extensions.Goal
{
    public static class LevelOfAchievementExtensions
    {
        /// <summary>
        /// Sublevels per main level. IsMainLevel and ToSubLevelIntValue use this constant, while
        /// ToMainLevelIntValue hard-codes the same grouping of three.
        /// </summary>
        private const int numberOfSublevels = 3;

        public static string ToMainLevelTranslatedName(this LevelOfAchivement levelOfAchivement)
        {
            var uiLevelIntValue = ToMainLevelIntValue(levelOfAchivement);
            // None maps to -1 and shows the started text. Any other value fills the current-level
            // format, for example LevelFive gives 2.
            if (uiLevelIntValue == -1) return AppResource.General_Started_txt;

            return string.Format(AppResource.StatisticsPage_Goal_Achievement_CurrentLevel_txt, uiLevelIntValue);
        }

        public static bool IsMainLevel(this LevelOfAchivement levelOfAchivement)
        {
            // True when the underlying value is a multiple of numberOfSublevels, so which members
            // qualify depends on their numeric values.
            return ((int)levelOfAchivement) % numberOfSublevels == 0;
        }

        public static int ToIntValue(this LevelOfAchivement levelOfAchivement)
        {
            return (int)levelOfAchivement;
        }

        public static int ToSubLevelIntValue(this LevelOfAchivement levelOfAchivement)
        {
            if (levelOfAchivement == LevelOfAchivement.None) return -1;
            var subLevelIntValue = ToIntValue(levelOfAchivement) % numberOfSublevels;
            // A remainder of 0 is reported as 3, so sublevels run 1 to 3 instead of 0 to 2. For
            // example, an underlying value of 6 gives 3 and a value of 7 gives 1.
            return subLevelIntValue == 0 ? numberOfSublevels : subLevelIntValue;
        }

        public static int ToMainLevelIntValue(this LevelOfAchivement levelOfAchivement)
        {
            switch (levelOfAchivement)
            {
                case LevelOfAchivement.None:
                    return -1;
                case LevelOfAchivement.LevelOne:
                    return 1;
                case LevelOfAchivement.LevelTwo:
                    return 1;
                case LevelOfAchivement.LevelThree:
                    return 1;
                case LevelOfAchivement.LevelFour:
                    return 2;
                case LevelOfAchivement.LevelFive:
                    return 2;
                case LevelOfAchivement.LevelSix:
                    return 2;
                case LevelOfAchivement.LevelSeven:
                    return 3;
                case LevelOfAchivement.LevelEight:
                    return 3;
                case LevelOfAchivement.LevelNine:
                    return 3;
                default:
                    // Values outside the listed members give 0 instead of throwing.
                    return 0;
            }
        }

        public static Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement ToBackendAchievement(this LevelOfAchivement localAchievement)
        {
            // Plain cast with no member check, so the result carries the same underlying value
            // whatever it is.
            return (Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement) localAchievement;
        }
    }
}
