/*
 * Ten achievement levels, None and then LevelOne to LevelNine, so each level's numeric value
 * equals its number.
 */
namespace Finetuner.Models.Goal
{
    public enum LevelOfAchivement
    {
        None,
        LevelOne,
        LevelTwo,
        LevelThree,
        LevelFour,
        LevelFive,
        LevelSix,
        LevelSeven,
        LevelEight,
        LevelNine
    }
}
