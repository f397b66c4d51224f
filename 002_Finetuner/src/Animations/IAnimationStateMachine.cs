/*
 * Switches between named states, each registered with an update action, using timed animations
 * attached to begin and end state pairs; ChangeState can skip the animation.
 */
using Xamarin.Forms;

namespace Finetuner.Animations
{
    public interface IAnimationStateMachine
    {
        string CurrentState { get; }
        void AddState(string stateName, System.Action updateAction);
        void SetAnimation(string beginState, string endState, Animation animation, int duration);
        void ChangeState(string stateName, bool skipAnimation = false);
        void Reload();
    }
}
