/*
 * Adapts IBeginInvokeOnMainThread to Xamarin.Forms, queuing the action on the UI thread without
 * waiting for it.
 */
using System;
using Xamarin.Forms;

namespace Finetuner.Helpers
{
    public class BeginInvokeOnMainThread : IBeginInvokeOnMainThread
    {
        public void InvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }
    }
}
