/*
 * Lets a caller stop waiting on a task after a cancellation token fires or a time limit passes,
 * without stopping the task itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public static class TaskExtensions
    {
        public static async Task WithCancellation(this Task task, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();

            // The registration completes a helper task when the token fires. It is disposed after
            // the race, so the callback does not outlive the wait.
            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                // If the helper task finishes first, the caller stops waiting while the original
                // task keeps running unobserved.
                if (task != await Task.WhenAny(task, tcs.Task).ConfigureAwait(false))
                {
                    throw new OperationCanceledException(cancellationToken);
                }
            }

            // The task has already completed here, so awaiting it returns at once and rethrows any
            // fault or cancellation it ended with.
            await task.ConfigureAwait(false);
        }

        public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
        {
            var tcs = new TaskCompletionSource<bool>();

            using (cancellationToken.Register(s => ((TaskCompletionSource<bool>)s).TrySetResult(true), tcs))
            {
                if (task != await Task.WhenAny(task, tcs.Task).ConfigureAwait(false))
                {
                    throw new OperationCanceledException(cancellationToken);
                }
            }

            return await task.ConfigureAwait(false);
        }

        public static async Task<T> WithTimeout<T>(this Task<T> task, int timeout)
        {
            // timeout is in milliseconds: with 5000, a task still running after five seconds makes
            // the call throw.
            if (task == await Task.WhenAny(task, Task.Delay(timeout)))
            {
                return await task;
            }

            throw new TimeoutException();
        }
	}
}
