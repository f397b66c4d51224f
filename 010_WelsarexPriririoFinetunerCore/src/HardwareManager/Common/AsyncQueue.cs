/*
 * Runs queued actions on background consumers. The constructor starts consumerCount tasks running
 * Dequeue. EnqueueTask wraps each action with a completion source and an optional cancellation
 * token, then adds it to a shared blocking collection. The task it returns belongs to that
 * completion source, and Dispose stops further additions.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Common
{
    public partial class AsyncQueue : IDisposable
    {
        private readonly int _numberOfQueuedActions;

        private readonly BlockingCollection<QueueObject> _actionsToBePerformed =
            new BlockingCollection<QueueObject>();

        public AsyncQueue(int consumerCount = 1, int numberOfQueuedActions = 1)
        {
            for (int i = 0; i < consumerCount; i++)
            {
                Task.Factory.StartNew(Dequeue);
            }

            _numberOfQueuedActions = numberOfQueuedActions;
        }

        public void Dispose()
        {
            _actionsToBePerformed.CompleteAdding();
        }

        /// <summary>
        /// The returned task completes only when something sets its completion source. After
        /// Dispose, Add throws InvalidOperationException.
        /// </summary>
        public Task EnqueueTask(Action action, CancellationToken? cancelToken = null)
        {
            var taskSource = new TaskCompletionSource<object>();
            _actionsToBePerformed.Add(new QueueObject(taskSource, action, cancelToken));
            return taskSource.Task;
        }

        private class QueueObject
        {
            public readonly TaskCompletionSource<object> TaskSource;
            public readonly Action Action;
            public readonly CancellationToken? CancelToken;

            public QueueObject(TaskCompletionSource<object> taskSource, Action action, CancellationToken? cancelToken)
            {
                TaskSource = taskSource;
                Action = action;
                CancelToken = cancelToken;
            }
        }
    }
}
