/*
 * Maps the backend star-count achievement enum onto the local level enum: N stars becomes LevelN,
 * and zero stars becomes None.
 */
using Finetuner.Models.Goal;

namespace Finetuner.Extensions.Goal.Backend
{
    public static class BackendLevelOfAchievementExtensions
    {
        public static LevelOfAchivement ToLocalAchievementLevel(this Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement backendAchievement)
        {
            // Each case is listed explicitly, so the mapping does not depend on the two enums
            // sharing numeric values.
            switch (backendAchievement)
            {
                // ZeroStar maps to None rather than to a level, which makes None the shared result
                // for no stars and for unknown input.
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.ZeroStar:
                    return LevelOfAchivement.None;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.OneStar:
                    return LevelOfAchivement.LevelOne;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.TwoStars:
                    return LevelOfAchivement.LevelTwo;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.ThreeStars:
                    return LevelOfAchivement.LevelThree;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.FourStars:
                    return LevelOfAchivement.LevelFour;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.FiveStars:
                    return LevelOfAchivement.LevelFive;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.SixStars:
                    return LevelOfAchivement.LevelSix;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.SevenStars:
                    return LevelOfAchivement.LevelSeven;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.EightStars:
                    return LevelOfAchivement.LevelEight;
                case Welsarex.Asgard.Backend.Models.DTO.Goals.LevelOfAchivement.NineStars:
                    return LevelOfAchivement.LevelNine;
                // Any other backend value, such as a cast integer, gives None instead of throwing,
                // so it looks the same as zero stars.
                default:
                    return LevelOfAchivement.None;
            }
        }
    }
}
