/*
 * Phases of a touch action, from entering and pressing through moving to release, exit or
 * cancellation.
 */
namespace Finetuner.Effects
{
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}
