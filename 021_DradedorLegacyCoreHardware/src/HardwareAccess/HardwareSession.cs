/*
 * Scopes access to one port's connected processor and coil. Each device is wrapped in a locking
 * decorator bound to this session, and every decorated command goes through Execute. Execute
 * checks the session and the decorator, then runs the command under the shared locking strategy.
 * Disconnect events from ConnectedHardware drop the cached decorator, and the next getter call
 * builds a new one, so references obtained before a disconnect are rejected afterwards. Disposing
 * marks the session ended and unhooks its events; after that, every access throws.
 */
using System;
using JetBrains.Annotations;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.Patients;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors.Status;
using Dradedor.Legacy.Core.Hardware.HardwareAccess.LockingStrategies;

// ReSharper disable CheckNamespace
namespace Dradedor.Legacy.Core.Hardware.HardwareAccess
// ReSharper restore CheckNamespace
{
    /// <summary>
    ///     This class implements a hardware session for locking an Execution of hardware actions using locking strategies.
    /// </summary>
    public class HardwareSession : IHardwareSession, IDisposable
    {
        [NotNull]
        private readonly ConnectedHardware connectedHardware;

        [NotNull]
        private readonly ILockingStrategy executionLockingStrategy;

        /// <summary>
        /// Set once in Dispose and never reset. The factory reads it to decide whether a new
        /// session may be created.
        /// </summary>
        public bool HasEnded { get; private set; }

        /// <summary>
        /// Guards processor, processorCoil and HasEnded, so the disconnect handlers and Dispose
        /// cannot change them in the middle of a check.
        /// </summary>
        [NotNull]
        private readonly object sessionLock = new object();

        [CanBeNull]
        private IProcessor processor;

        [CanBeNull]
        private IProcessorCoil processorCoil;

        public HardwareSession([NotNull] ConnectedHardware connectedHardware, [NotNull] ILockingStrategy executionLockingStrategy)
        {
            this.connectedHardware = connectedHardware;
            this.executionLockingStrategy = executionLockingStrategy;

            // Either may be null when nothing is connected yet; the getters try again lazily.
            this.processor = CreateDecoratedProcessor();
            this.processorCoil = CreateDecoratedProcessorCoil();
            // Only disconnect events are handled; a reconnect is picked up lazily by GetProcessor
            // and GetProcessorCoil.
            RegisterConnectedHardwareEvents();
        }

        /// <inheritdoc />
        [CanBeNull]
        public IProcessor GetProcessor()
        {
            lock (sessionLock)
            {
                if (HasEnded) throw new InvalidOperationException("Session has already been closed!");
                // Rebuilds the decorator after a disconnect cleared it, and stays null if
                // ConnectedHardware has no processor. The new decorator is a different object, so
                // decorators handed out earlier fail ThrowIfInvalid.
                if (processor == null) processor = CreateDecoratedProcessor();
                return processor;
            }
        }

        /// <inheritdoc />
        [CanBeNull]
        public IProcessorCoil GetProcessorCoil()
        {
            lock (sessionLock)
            {
                if (HasEnded) throw new InvalidOperationException("Session has already been closed!");
                if (processorCoil == null) processorCoil = CreateDecoratedProcessorCoil();
                return processorCoil;
            }
        }

        /// <inheritdoc />
        public void Execute(object hardware, Action action)
        {
            // The session lock is held only for the check. The action then runs under the locking
            // strategy, so a long hardware call does not block the getters or the disconnect
            // handlers.
            ThrowIfInvalid(hardware);
            // ReSharper disable once ArgumentsStyleNamedExpression
            executionLockingStrategy.ExecuteFunction(function: action);
        }

        /// <inheritdoc />
        public T Execute<T>(object hardware, Func<T> function)
        {
            ThrowIfInvalid(hardware);
            return executionLockingStrategy.ExecuteFunction(function);
        }

        [CanBeNull]
        private IProcessor CreateDecoratedProcessor()
        {
            IProcessor hardware = connectedHardware.GetProcessor();
            // The decorator keeps a reference to this session, so each of its commands is
            // validated against this session's currently cached decorator.
            if (hardware != null) hardware = new ProcessorLockingDecorator(hardware, this);
            return hardware;
        }

        [CanBeNull]
        private IProcessorCoil CreateDecoratedProcessorCoil()
        {
            IProcessorCoil hardware = connectedHardware.GetProcessorCoil();
            if (hardware != null) hardware = new ProcessorCoilLockingDecorator(hardware, this);
            return hardware;
        }

        private void RegisterConnectedHardwareEvents()
        {
            connectedHardware.ProcessorCoilDisconnected += ConnectedHardwareProcessorCoilDisconnected;
            connectedHardware.ProcessorDisconnected += ConnectedHardwareProcessorDisconnected;
        }

        private void DeregisterConnectedHardwareEvents()
        {
            connectedHardware.ProcessorCoilDisconnected -= ConnectedHardwareProcessorCoilDisconnected;
            connectedHardware.ProcessorDisconnected -= ConnectedHardwareProcessorDisconnected;
        }

        private void ConnectedHardwareProcessorDisconnected(object sender, EventArgs e)
        {
            lock (sessionLock)
            {
                processor = null;
            }
        }

        private void ConnectedHardwareProcessorCoilDisconnected(object sender, EventArgs e)
        {
            lock (sessionLock)
            {
                processorCoil = null;
            }
        }

        private void ThrowIfInvalid(object hw)
        {
            lock (sessionLock)
            {
                if (HasEnded) throw new InvalidOperationException("Session has already been closed!");

                ProcessorLockingDecorator processorHardware = hw as ProcessorLockingDecorator;
                // A decorator that is not the one cached now is rejected. Objects of other types
                // are checked only against HasEnded.
                if (processorHardware != null && processorHardware != processor)
                    throw new InvalidOperationException("Processor in the hardware session is invalid!");

                ProcessorCoilLockingDecorator processorCoilHardware = hw as ProcessorCoilLockingDecorator;
                if (processorCoilHardware != null && processorCoilHardware != processorCoil)
                    throw new InvalidOperationException("Processor coil in the hardware session is invalid!");
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (sessionLock)
                {
                    // Repeated Dispose calls return here, so events are detached only once.
                    if(HasEnded) return;

                    this.processorCoil = null;
                    this.processor = null;

                    HasEnded = true;
                }
                // Unhooking happens outside sessionLock; a disconnect handler that still fires
                // only clears fields of an ended session.
                DeregisterConnectedHardwareEvents();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~HardwareSession()
        {
            Dispose(false);
        }
    }
}
