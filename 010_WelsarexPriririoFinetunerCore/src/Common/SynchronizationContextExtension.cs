/*
 * Runs an action synchronously, through the context's Send when a SynchronizationContext exists or
 * directly on the calling thread when it is null.
 */
using System.Threading;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public static class SynchronizationContextExtension
    {
        public static void Send(this SynchronizationContext context, System.Action action)
        {
            if (context == null)
            {
                action();
            }
            else
            {
                context.Send(x => action(), null);
            }
        }
    }
}
