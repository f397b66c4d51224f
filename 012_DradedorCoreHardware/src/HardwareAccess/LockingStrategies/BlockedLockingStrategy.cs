/*
 * Runs each delegate while holding one private lock, so calls through the same instance run one at
 * a time; separate instances do not block each other.
 */
using System;

namespace Dradedor.Core.Hardware.HardwareAccess.LockingStrategies
{
    internal class BlockedLockingStrategy : ILockingStrategy
    {
        private readonly object lockObject = new object();

        public void ExecuteFunction(Action function)
        {
            lock (this.lockObject)
            {
                function();
            }
        }

        public T ExecuteFunction<T>(Func<T> function)
        {
            lock (this.lockObject)
            {
                return function();
            }
        }
    }
}
