/*
 * Runs an action, or a function whose result it returns, under a locking policy.
 */
namespace Dradedor.Core.Hardware.HardwareAccess.LockingStrategies
{
    using System;

    internal interface ILockingStrategy
    {
        void ExecuteFunction(Action function);

        T ExecuteFunction<T>(Func<T> function);
    }
}
