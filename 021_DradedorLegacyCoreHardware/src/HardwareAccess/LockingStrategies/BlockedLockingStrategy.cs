using System;
using JetBrains.Annotations;

// ReSharper disable CheckNamespace
namespace Dradedor.Legacy.Core.Hardware.HardwareAccess.LockingStrategies
// ReSharper restore CheckNamespace
{
    /// <summary>
    ///     This class implements a locking strategy with blocking Execution.
    /// </summary>
    internal class BlockedLockingStrategy : ILockingStrategy
    {
        [NotNull]
        private readonly object lockObject = new object();

        #region Implementation of ILockingStrategy

        /// <inheritdoc />
        public void ExecuteFunction(Action function)
        {
            // There is no timeout, so a caller waits as long as the current command runs.
            lock (lockObject)
            {
                function.Invoke();
            }
        }

        /// <inheritdoc />
        public T ExecuteFunction<T>(Func<T> function)
        {
            lock (lockObject)
            {
                return function.Invoke();
            }
        }
        #endregion
    }
}
