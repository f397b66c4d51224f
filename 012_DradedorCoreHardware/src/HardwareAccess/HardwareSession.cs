#pragma warning restore 1591

using System;

using Dradedor.Core.Hardware.Coils;
using Dradedor.Core.Hardware.HardwareAccess.LockingStrategies;
using Dradedor.Core.Hardware.Processors;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule;

namespace Dradedor.Core.Hardware.HardwareAccess
{
    /// <summary>
    /// The hardware session represent one actively connected piece of hardware. As a client you will have two hardware sessions at a time, one for the processor, one for the coil.
    /// In other use cases you might have different types of hardware attached to the same port or even devices that are not directly attached to the controller and share no direct connection (wifi printer for example).
    /// A hardware port has exactly one session active at any given time, however using the same port to access different kinds of hardware is also possible. Use ConnectedHardware as an implementation example.
    /// When using hardware ports you want to make sure invalidated parts of the open sessions are never accessed. Eg. Processor, TEF, etc should report they cannot be accessed. The HardwareSession is meant to handle the details.
    /// </summary>
    internal sealed class HardwareSession : IDisposable
    {
        /// <summary>
        /// sessionLock guards the cached decorators and HasEnded; it is separate from the execution
        /// lock, so a long hardware call does not block disconnect handling.
        /// </summary>
        private readonly object sessionLock = new object();
        private readonly ConnectedHardware connectedHardware;
        private readonly ILockingStrategy executionLockingStrategy;

        private IProcessor processor;
        private IProcessorCoil processorCoil;
        private ITelemetryAndFittingModule telemetryAndFittingModule;

        internal bool HasEnded { get; private set; }

        internal HardwareSession(ConnectedHardware connectedHardware, ILockingStrategy executionLockingStrategy)
        {
            this.connectedHardware = connectedHardware;
            this.executionLockingStrategy = executionLockingStrategy;

            // Each decorator may be null when that hardware is absent at creation; the getters
            // retry creation later.
            this.processor = CreateDecoratedProcessor();
            this.processorCoil = CreateDecoratedProcessorCoil();
            this.telemetryAndFittingModule = CreateDecoratedTelemetryAndFittingModule();

            // Events are registered last, so a handler never sees decorator fields that have not
            // been set yet.
            RegisterConnectedHardwareEvents();
        }

        internal ITelemetryAndFittingModule GetTelemetryAndFittingModule()
        {
            lock (sessionLock)
            {
                if (HasEnded)
                    throw new InvalidOperationException("Session has already been closed!");

                // A null field means the hardware was absent or disconnected, so a fresh decorator
                // is built; the older decorator then fails the identity check in ThrowIfInvalid.
                if (telemetryAndFittingModule == null)
                {
                    telemetryAndFittingModule = CreateDecoratedTelemetryAndFittingModule();
                }

                return telemetryAndFittingModule;
            }
        }

        internal IProcessor GetProcessor()
        {
            lock (sessionLock)
            {
                if (HasEnded)
                    throw new InvalidOperationException("Session has already been closed!");

                if (processor == null)
                {
                    processor = CreateDecoratedProcessor();
                }

                return processor;
            }
        }

        internal IProcessorCoil GetProcessorCoil()
        {
            lock (sessionLock)
            {
                if (HasEnded)
                    throw new InvalidOperationException("Session has already been closed!");

                if (processorCoil == null)
                {
                    // This can still return null if no coil is connected, and callers must handle
                    // that.
                    processorCoil = CreateDecoratedProcessorCoil();
                }

                return processorCoil;
            }
        }

        internal void Execute(object hardware, Action action)
        {
            // The validity check runs under sessionLock, but the call itself runs under the
            // execution lock afterwards, so a disconnect between the two is not caught here.
            ThrowIfInvalid(hardware);

            // The locking strategy decides how calls from different threads are serialized;
            // BlockedLockingStrategy runs them one at a time.
            executionLockingStrategy.ExecuteFunction(action);
        }

        internal T Execute<T>(object hardware, Func<T> function)
        {
            ThrowIfInvalid(hardware);

            return executionLockingStrategy.ExecuteFunction(function);
        }

        private ITelemetryAndFittingModule CreateDecoratedTelemetryAndFittingModule()
        {
            var telemetryAndFittingModule = connectedHardware.GetTelemetryAndFittingModule();

            if (telemetryAndFittingModule != null)
                telemetryAndFittingModule = new TelemetryAndFittingModuleDecorator(telemetryAndFittingModule, this);

            return telemetryAndFittingModule;
        }

        private IProcessor CreateDecoratedProcessor()
        {
            var processor = connectedHardware.GetProcessor();

            if (processor != null)
                processor = new ProcessorLockingDecorator(processor, this);

            return processor;
        }

        private IProcessorCoil CreateDecoratedProcessorCoil()
        {
            var processorCoil = connectedHardware.GetProcessorCoil();

            if (processorCoil != null)
                processorCoil = new ProcessorCoilLockingDecorator(processorCoil, this);

            return processorCoil;
        }

        private void RegisterConnectedHardwareEvents()
        {
            connectedHardware.ProcessorCoilDisconnected += ConnectedHardwareProcessorCoilDisconnected;
            connectedHardware.ProcessorDisconnected += ConnectedHardwareProcessorDisconnected;
            connectedHardware.TelemetryAndFittingModuleUnloaded += ConnectedHardwareTelemetryAndFittingModuleUnloaded;
        }

        private void DeregisterConnectedHardwareEvents()
        {
            connectedHardware.ProcessorCoilDisconnected -= ConnectedHardwareProcessorCoilDisconnected;
            connectedHardware.ProcessorDisconnected -= ConnectedHardwareProcessorDisconnected;
            connectedHardware.TelemetryAndFittingModuleUnloaded -= ConnectedHardwareTelemetryAndFittingModuleUnloaded;
        }

        private void ConnectedHardwareTelemetryAndFittingModuleUnloaded(object sender, EventArgs e)
        {
            lock (sessionLock)
            {
                // Disposing and nulling the decorator means any caller still holding it gets
                // "invalid" from ThrowIfInvalid instead of talking to a replaced module.
                telemetryAndFittingModule?.Dispose();
                telemetryAndFittingModule = null;
            }
        }

        private void ConnectedHardwareProcessorDisconnected(object sender, EventArgs e)
        {
            lock (sessionLock)
            {
                processor?.Dispose();
                processor = null;
            }
        }

        private void ConnectedHardwareProcessorCoilDisconnected(object sender, EventArgs e)
        {
            lock (sessionLock)
            {
                // The coil decorator has no Dispose, so it is only dropped; the identity check
                // alone invalidates old references.
                processorCoil = null;
            }
        }

        /// <summary>
        /// Validates if a hardware instance still belongs to the session or if it was disconnected i.e. cannot be accessed anymore.
        /// </summary>
        private void ThrowIfInvalid(object hw)
        {
            lock (sessionLock)
            {
                if (HasEnded)
                    throw new InvalidOperationException("Session has already been closed!");

                // Validity is reference identity: a decorator is valid only while it is the one
                // this session currently caches. Other object types pass unchecked.
                var proc = hw as ProcessorLockingDecorator;
                if ((proc != null) && (proc != processor))
                    throw new InvalidOperationException("Processor in the hardware session is invalid!");

                var coil = hw as ProcessorCoilLockingDecorator;
                if ((coil != null) && (coil != processorCoil))
                    throw new InvalidOperationException("Processor coil in the hardware session is invalid!");

                var tef = hw as TelemetryAndFittingModuleDecorator;
                if ((tef != null) && (tef != telemetryAndFittingModule))
                    throw new InvalidOperationException("Telemetry and Fitting module in the hardware session is invalid!");
            }
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (sessionLock)
                {
                    // A second Dispose returns early, so it is idempotent and does not unregister
                    // the events twice.
                    if (HasEnded)
                        return;

                    processorCoil = null;

                    processor?.Dispose();
                    processor = null;

                    telemetryAndFittingModule?.Dispose();
                    telemetryAndFittingModule = null;

                    HasEnded = true;
                }

                // Events are unregistered outside sessionLock, so a handler that raced in can
                // still run, finding null fields and doing nothing harmful.
                DeregisterConnectedHardwareEvents();
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~HardwareSession()
        {
            // The finalizer passes false and does nothing, because the hardware objects and event
            // sources are managed and may already be finalized.
            Dispose(false);
        }

        #endregion IDisposable Support
    }
}
