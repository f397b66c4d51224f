using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Common
{
    public partial class AsyncQueue
    {
        /// <summary>
        /// Runs the queued actions one after another until the queue is completed; a cancelled
        /// item is not run, and the outcome of each goes to its task.
        /// </summary>
        private void Dequeue()
        {
            foreach (var item in _actionsToBePerformed.GetConsumingEnumerable())
            {
                if (item.CancelToken?.IsCancellationRequested == true)
                {
                    item.TaskSource.TrySetCanceled();
                    continue;
                }

                try
                {
                    item.Action();
                    item.TaskSource.TrySetResult(null);
                }
                catch (Exception exception)
                {
                    item.TaskSource.TrySetException(exception);
                }
            }
        }
    }
}
