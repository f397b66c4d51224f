/*
 * Which side is selected, left or right, with None as the zero default.
 */
namespace Finetuner.Controls.Cards
{
    public enum SideSelection
    {
        None,
        Left,
        Right
    }
}
