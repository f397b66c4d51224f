namespace Finetuner.Controls
{
    /// <summary>
    /// States of a CollapsableCard's animation state machine.
    /// </summary>
    public static class CollapsableCardStateMachine
    {
        public enum VMState
        {
            Collapsed,
            Expanded
        }
    }
}
