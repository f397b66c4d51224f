namespace Dradedor.Legacy.Core.Hardware.HardwareAccess.LockingStrategies
{
    using System;

    /// <summary>
    /// Defines the strategy that is being used to lock access to an <see cref="IHardwarePort"/>.
    /// </summary>
    public interface ILockingStrategy
    {
        /// <summary>
        /// Acquires the lock and executes the given <paramref name="function"/>.
        /// </summary>
        /// <param name="function">The <see cref="Action"/> to execute under a lock.</param>
        void ExecuteFunction(Action function);

        /// <summary>
        /// Acquires the lock and executes the given <paramref name="function"/>.
        /// </summary>
        /// <typeparam name="T">The type of the return value of the <paramref name="function"/>.</typeparam>
        /// <param name="function">The <see cref="Func{T}"/> to execute under a lock.</param>
        /// <returns>Result of the <paramref name="function"/>.</returns>
        T ExecuteFunction<T>(Func<T> function);
    }
}
