/*
 * Up/down direction where NotSet is the zero default and every other name aliases Up or Down.
 */
namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public enum Direction
    {
        NotSet,
        Up,
        Down,
        Increase = Up,
        INCREMENT = Up,
        Decrease = Down,
        DECREMENT = Down
    }
}
