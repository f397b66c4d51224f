namespace Welsarex.Priririo.Finetuner.Core.Common
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    ///     Helper for executing a task and retrying if exceptions are thrown
    /// </summary>
    public static class Retry
    {
        /// <summary>
        ///     Execute the specified action and retry if exceptions are thrown
        /// </summary>
        /// <param name="action">Action to execute</param>
        /// <param name="count">Maximum number of times to execute the action</param>
        /// <param name="delayBetweenTries">The delay between tries in milliseconds</param>
        /// <param name="delayMultiplier">The delay multiplier. Delay is multiplied between each try.</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <exception cref="OperationCanceledException">When the task is canceled</exception>
        public static void Do(
            Action action,
            int count = 3,
            int delayBetweenTries = 5000,
            int delayMultiplier = 2,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            Exception exception = null;

            var delay = delayBetweenTries;
            // count is the total number of attempts, not the number of retries. With the defaults
            // (3, 5000, 2) there are 3 tries, with waits of 5000 ms and then 10000 ms between
            // them.
            for (int i = 0; i < count; i++)
            {
                try
                {
                    action();
                    return;
                }
                catch (Exception ex)
                {
                    // Every exception is caught and retried, including one the action throws
                    // itself. Only the last one is kept and thrown after the final try.
                    exception = ex;
                }

                // There is no wait after the last try, so a final failure is reported at once.
                if (i < count - 1)
                {
                    // Passing the token to Wait makes cancellation raise
                    // OperationCanceledException directly, and it stops all remaining tries.
                    Task.Delay(delay, cancellationToken).Wait(cancellationToken);
                    // The pause grows geometrically: delayBetweenTries × delayMultiplier^i before
                    // try i+2.
                    delay *= delayMultiplier;
                }
            }

            throw exception;
        }

        /// <summary>
        ///     Executes the specified async action and retries if exceptions are thrown
        /// </summary>
        /// <param name="func">The async action to execute</param>
        /// <param name="count">Maximum number of times to execute the action</param>
        /// <param name="delayBetweenTries">The delay between tries in milliseconds</param>
        /// <param name="delayMultiplier">The delay multiplier. Delay is multiplied between each try.</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <returns>A task</returns>
        /// <exception cref="OperationCanceledException">When the task is canceled</exception>
        public static async Task DoAsync(
            Func<Task> func,
            int count = 3,
            int delayBetweenTries = 5000,
            int delayMultiplier = 2,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            Exception exception = null;
            
            var delay = delayBetweenTries;
            for (int i = 0; i < count; i++)
            {
                try
                {
                    // An exception from the awaited task is caught here the same way a synchronous
                    // throw would be.
                    await func();
                    return;
                }
                catch (Exception ex)
                {
                    exception = ex;
                }

                if (i < count - 1)
                {
                    // If the token is cancelled, this await throws OperationCanceledException out
                    // of the loop, with no further tries.
                    await Task.Delay(delay, cancellationToken);
                    delay *= delayMultiplier;
                }
            }

            throw exception;
        }

        /// <summary>
        ///     Executes the specified function and retries if exceptions are thrown
        /// </summary>
        /// <param name="func">The function to execute</param>
        /// <param name="count">Maximum number of times to execute the action</param>
        /// <param name="delayBetweenTries">The delay between tries in milliseconds</param>
        /// <param name="delayMultiplier">The delay multiplier. Delay is multiplied between each try.</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <typeparam name="T">The function return type</typeparam>
        /// <returns>The function return value</returns>
        /// <exception cref="OperationCanceledException">When the task is canceled</exception>
        public static T Do<T>(
            Func<T> func,
            int count = 3,
            int delayBetweenTries = 5000,
            int delayMultiplier = 2,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            Exception exception = null;

            var delay = delayBetweenTries;
            for (int i = 0; i < count; i++)
            {
                try
                {
                    // Returns the first successful result, so later tries never run.
                    return func();
                }
                catch (Exception ex)
                {
                    exception = ex;
                }

                if (i < count - 1)
                {
                    // This blocks the calling thread for the whole pause, unlike DoAsync.
                    Task.Delay(delay, cancellationToken).Wait(cancellationToken);
                    delay *= delayMultiplier;
                }
            }

            throw exception;
        }
    }
}
