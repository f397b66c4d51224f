/*
 * A small state machine drives a view's visual states: each named state has an update action, and
 * each (from, to) pair of states can have an animation with a duration. ChangeState aborts the
 * animation running under this machine's handle and records the new state straight away. If a
 * transition animation exists, it plays first, and the target state's action runs when it
 * finishes. Otherwise the action runs at once. Every public member takes one lock. Because
 * completion callbacks check that the state they were started for is still current, a transition
 * that has been overtaken never applies its action.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Finetuner.Animations
{
    public class AnimationStateMachine : IAnimationStateMachine
    {
        class AnimationData
        {
            public Animation Animation { get; set; }
            public int Duration { get; set; }

            public AnimationData(Animation animation, int duration)
            {
                Animation = animation;
                Duration = duration;
            }
        }

        private readonly object internalLock = new object();
        /// <summary>
        /// Keyed by the (begin state, end state) tuple, so each directed transition has at most one
        /// animation.
        /// </summary>
        private readonly Dictionary<Tuple<string, string>, AnimationData> animations =
            new Dictionary<Tuple<string, string>, AnimationData>();
        private readonly Dictionary<string, Action> states = new Dictionary<string, Action>();
        private readonly View view;
        private readonly string animationHandle;

        public string CurrentState { get; private set; }

        /// <summary>
        /// Used as a frame count, not a frame rate: GetRate divides the duration by it.
        /// </summary>
        private const int fps = 20;

        public AnimationStateMachine(View view, string animationHandle = null)
        {
            this.view = view;
            this.animationHandle = animationHandle ?? "AnimationHandle";
        }

        public void SetAnimation(string beginState, string endState, Animation animation, int duration)
        {
            lock (internalLock)
            {
                Tuple<string, string> key = new Tuple<string, string>(beginState, endState);
                // Calling SetAnimation again for the same pair replaces the stored animation and
                // duration in place.
                if (animations.TryGetValue(key, out AnimationData animationData))
                {
                    animationData.Animation = animation;
                    animationData.Duration = duration;

                    return;
                }

                // -----------------------------------------------
                // Add New-----------------------------------------
                // -----------------------------------------------
                animations.Add(key, new AnimationData(animation, duration));
            }
        }

        public void AddState(string stateName, Action updateAction)
        {
            lock (internalLock)
            {
                if (states.ContainsKey(stateName))
                {
                    states[stateName] = updateAction;

                    return;
                }

                // -----------------------------------------------
                // Add New-----------------------------------------
                // -----------------------------------------------
                states.Add(stateName, updateAction);
                // The first state ever added becomes CurrentState, and its action runs at once, so
                // the view starts in a defined look.
                if (states.Count == 1) //Invoke first state update
                {
                    CurrentState = stateName;
                    updateAction.Invoke();
                }
            }
        }

        public void ChangeState(string stateName, bool skipAnimation = false)
        {
            lock (internalLock)
            {
                // Re-entering the current state does nothing, so its action does not run again.
                if (CurrentState == stateName) return;

                // Stops any in-flight transition before the new one is looked up, so two
                // animations never run under the same handle.
                view.AbortAnimation(animationHandle);
                AnimationData animationData = null;
                bool hasAnimation = !skipAnimation && animations.TryGetValue(new Tuple<string, string>(CurrentState, stateName), out animationData);
                // CurrentState is set before the animation starts, so the completion callback of
                // an earlier, aborted transition sees a different state and returns without doing
                // anything.
                CurrentState = stateName;

                if (!hasAnimation)
                {
                    // Monitor locks are re-entrant on the same thread, so calling UpdateCallback
                    // while the lock is held does not deadlock.
                    UpdateCallback(stateName);

                    return;
                }

                uint rate = GetRate(animationData.Duration, fps);
                animationData.Animation.Commit(view, animationHandle, rate, (uint) animationData.Duration, null, (d, b) => UpdateCallback(stateName));
            }
        }

        public static uint GetRate(int duration, int fps)
        {
            // Gives the frame interval in milliseconds, e.g. 300 / 20 = 15 ms. Casting to uint
            // truncates, so any duration below 20 gives 0.
            return (uint) (duration / (double) fps);
        }

        private void UpdateCallback(string stateName)
        {
            lock (internalLock)
            {
                if (stateName != CurrentState) return;

                // A state that has no registered action is still accepted as current, but nothing
                // is drawn.
                if (!states.TryGetValue(stateName, out Action updateAction)) return;

                updateAction.Invoke();
            }
        }

        public void Reload()
        {
            lock (internalLock)
            {
                // Before any state exists, CurrentState is null, and Dictionary.TryGetValue throws
                // ArgumentNullException.
                if (!states.TryGetValue(CurrentState, out Action updateAction)) return;

                updateAction.Invoke();
            }
        }
    }
}
