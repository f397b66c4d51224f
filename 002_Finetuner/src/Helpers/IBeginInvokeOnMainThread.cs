/*
 * Schedules an action to run on the app's main thread.
 */
using System;

namespace Finetuner.Helpers
{
    public interface IBeginInvokeOnMainThread
    {
        void InvokeOnMainThread(Action action);
    }
}
