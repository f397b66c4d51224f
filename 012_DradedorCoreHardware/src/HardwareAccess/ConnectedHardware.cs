/*
 * Tracks which processor, coil or telemetry-and-fitting module is attached to one hardware port.
 * It registers itself as the port's observer, and each connect or disconnect callback builds or
 * drops the matching object. A Button3 processor and its coil can arrive in either order.
 * Whichever comes first is held in a pending event-args field, and once the other arrives the
 * button factory builds both together. An ordinary processor is built at once and also picks up a
 * coil that connected earlier. Every callback and getter takes the same lock, and each create or
 * delete raises a parameterless event after the state changes, while that lock is still held.
 */
using System;
using Dradedor.Core.Hardware.Contracts.Coils;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.HardwarePortEvents;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;
using Dradedor.Core.Hardware.Coils;
using Dradedor.Core.Hardware.Processors;
using Dradedor.Core.Hardware.Processors.TelemetryFittingModule;

namespace Dradedor.Core.Hardware.HardwareAccess
{
    internal class ConnectedHardware : IDisposable, IHardwareEventObserver
    {
        /// <summary>
        /// Guards every field below. Because the private create and delete helpers run inside
        /// callbacks that hold this lock, every event of this class is raised with it held.
        /// </summary>
        private readonly object lockInstance = new object();

        private readonly IHardwarePort hardwarePort;
        private readonly IProcessorFactory processorFactory;
        private readonly IProcessorCoilFactory coilFactory;
        private readonly IButtonProcessorFactory buttonProcessorFactory;

        /// <summary>
        /// At most one of processor and telemetryAndFittingModule is set by the connect paths,
        /// since a module connect never creates a processor and vice versa.
        /// </summary>
        private IProcessor processor;
        private IProcessorCoil processorCoil;
        private ITelemetryAndFittingModule telemetryAndFittingModule;

        /// <summary>
        /// Arguments of a Button3 processor waiting for its coil; null when nothing is waiting.
        /// </summary>
        private ProcessorConnectedEventArgs buttonProcessorConnectedEventArgs;
        /// <summary>
        /// Arguments of a coil waiting for a processor to pair with; cleared once a coil object is
        /// built, or when the coil or a module-related reset drops it.
        /// </summary>
        private ProcessorCoilConnectedEventArgs processorCoilConnectedEventArgs;

        public ConnectedHardware(IHardwarePort hardwarePort, IProcessorFactory processorFactory, IProcessorCoilFactory coilFactory, IButtonProcessorFactory buttonProcessorFactory)
        {
            this.hardwarePort = hardwarePort;
            this.processorFactory = processorFactory;
            this.coilFactory = coilFactory;
            this.buttonProcessorFactory = buttonProcessorFactory;

            // Registration happens inside the constructor; the matching UnsetObserver call is in
            // Dispose(bool).
            hardwarePort.SetObserver(this);
        }

        public event EventHandler ProcessorConnected;
        public event EventHandler ProcessorDisconnected;
        public event EventHandler ProcessorCoilConnected;
        public event EventHandler ProcessorCoilDisconnected;
        public event EventHandler TelemetryAndFittingModuleLoaded;
        public event EventHandler TelemetryAndFittingModuleUnloaded;

        /// <summary>
        /// Null when no processor object exists, including while a Button3 processor is still
        /// waiting for its coil.
        /// </summary>
        public ProcessorInformation CurrentProcessorInformation
        {
            get
            {
                lock (lockInstance)
                {
                    return processor?.Information;
                }
            }
        }

        public ProcessorCoilInformation CurrentCoilInformation
        {
            get
            {
                lock (lockInstance)
                {
                    return processorCoil?.Information;
                }
            }
        }

        public TelemetryAndFittingModuleInformation CurrentTelemetryAndFittingModuleInformation
        {
            get
            {
                lock (lockInstance)
                {
                    return telemetryAndFittingModule?.Information;
                }
            }
        }

        /// <summary>
        /// Routes a connect callback three ways: a module, a Button3 processor that needs its coil,
        /// or any other processor. For example, if the coil connects first,
        /// OnProcessorCoilConnected parks its arguments; a Button3 connect then parks its own and
        /// TryCreateProcessorWithIntegratedCoil finds both halves and builds them together.
        /// </summary>
        public void OnProcessorConnected(ProcessorConnectedEventArgs processorConnectedEventArgs)
        {
            lock (lockInstance)
            {
                try
                {
                    if (processorConnectedEventArgs.ProcessorApplication == ProcessorApplication.TelemetryAndFittingModule)
                    {
                        CreateTelemetryAndFittingModule(processorConnectedEventArgs);
                        // A module takes no coil, so any pending coil or button arguments are
                        // discarded.
                        processorCoilConnectedEventArgs = null;
                        buttonProcessorConnectedEventArgs = null;
                    }
                    else
                    {
                        if (processorConnectedEventArgs.Type == Core.CommonTypes.ProcessorType.Button3)
                        {
                            buttonProcessorConnectedEventArgs = processorConnectedEventArgs;
                            TryCreateProcessorWithIntegratedCoil();
                        }
                        else
                        {
                            CreateProcessor(processorConnectedEventArgs);

                            // A coil that connected before this processor is built now from its
                            // parked arguments, raising ProcessorCoilConnected after
                            // ProcessorConnected.
                            if (processorCoilConnectedEventArgs != null)
                            {
                                CreateProcessorCoil();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // On any failure the processor, the module and the pending button arguments
                    // are dropped before rethrowing, so the next connect starts from an empty
                    // slot; parked coil arguments are kept.
                    processor?.Dispose();
                    processor = null;

                    buttonProcessorConnectedEventArgs = null;

                    telemetryAndFittingModule?.Dispose();
                    telemetryAndFittingModule = null;

                    throw;
                }
            }
        }

        /// <summary>
        /// Accepts the disconnect only when it matches everything currently held: a pending Button3
        /// of the same type, a processor with the same type and serial number, and a module of the
        /// same processor type. A null field passes its check, so with nothing held the call
        /// succeeds, clears the pending button arguments and raises no event.
        /// </summary>
        public void OnProcessorDisconnected(ProcessorDisconnectedEventArgs processorDisconnectedEventArgs)
        {
            lock (lockInstance)
            {
                if (((buttonProcessorConnectedEventArgs == null || buttonProcessorConnectedEventArgs.Type == processorDisconnectedEventArgs.Type) &&
                     (processor == null || processor.Information.Type == processorDisconnectedEventArgs.Type && processor.Information.SerialNumber == processorDisconnectedEventArgs.SerialNumber) &&
                     (telemetryAndFittingModule == null || telemetryAndFittingModule.Information.ProcessorType == processorDisconnectedEventArgs.Type)) == false)
                {
                    throw new InvalidOperationException("The processor disconnected event was provided for a processor which is not currently connected.");
                }

                // A button processor still waiting for its coil is dropped as well.
                buttonProcessorConnectedEventArgs = null;

                // A coil is removed only alongside a processor, and ProcessorDisconnected is
                // raised before ProcessorCoilDisconnected.
                if (processor != null)
                {
                    DeleteProcessor();

                    if (processorCoil != null)
                    {
                        DeleteProcessorCoil();
                    }
                }
                else if (telemetryAndFittingModule != null)
                {
                    DeleteTelemetryAndFittingModule();
                }
            }
        }

        /// <summary>
        /// Ignored while a module is loaded. Otherwise the coil arguments are parked, then paired
        /// with a waiting Button3 processor or built at once if an ordinary processor exists; with
        /// neither, they wait for the next processor connect.
        /// </summary>
        public void OnProcessorCoilConnected(ProcessorCoilConnectedEventArgs processorCoilConnectedEventArgs)
        {
            lock (lockInstance)
            {
                try
                {
                    if (telemetryAndFittingModule == null)
                    {
                        this.processorCoilConnectedEventArgs = processorCoilConnectedEventArgs;

                        if (buttonProcessorConnectedEventArgs != null)
                        {
                            TryCreateProcessorWithIntegratedCoil();
                        }
                        else if (processor != null)
                        {
                            CreateProcessorCoil();
                        }
                    }
                }
                catch (Exception)
                {
                    // On failure the parked coil arguments are cleared and the exception rethrown;
                    // a processor or pending button arguments are left as they were.
                    processorCoil = null;
                    this.processorCoilConnectedEventArgs = null;
                    throw;
                }
            }
        }

        /// <summary>
        /// Drops the coil and raises ProcessorCoilDisconnected even when no coil was held. A
        /// Button3 processor was built together with its coil, so it is removed as well.
        /// </summary>
        public void OnProcessorCoilDisconnected(ProcessorCoilDisconnectedEventArgs processorCoilDisconnectedEventArgs)
        {
            lock (lockInstance)
            {
                DeleteProcessorCoil();

                if (processor?.Information.Type == Core.CommonTypes.ProcessorType.Button3)
                {
                    DeleteProcessor();
                }
            }
        }

        /// <summary>
        /// Runs only once both halves are pending. Any coil type other than DCoilT throws before
        /// the factory is called, and the calling callback's catch clears its own pending
        /// arguments. On success both pending fields are cleared and the two connect events fire,
        /// processor first.
        /// </summary>
        private void TryCreateProcessorWithIntegratedCoil()
        {
            if (buttonProcessorConnectedEventArgs != null && processorCoilConnectedEventArgs != null)
            {
                if (processorCoilConnectedEventArgs.CoilType != Core.CommonTypes.ProcessorCoilType.DCoilT)
                {
                    throw new NotSupportedException($"Processor type '{buttonProcessorConnectedEventArgs.Type}' does not support coil type '{processorCoilConnectedEventArgs.CoilType}'.");
                }

                // The button factory returns processor and coil as one tuple; the locals shadow
                // the fields until assigned below.
                var (processor, processorCoil) = buttonProcessorFactory.Create(
                    buttonProcessorConnectedEventArgs.Type, buttonProcessorConnectedEventArgs.CommunicationSocket, buttonProcessorConnectedEventArgs.Activator,
                    processorCoilConnectedEventArgs.CoilType, processorCoilConnectedEventArgs.CommunicationSocket);

                this.processor = processor;
                this.processorCoil = processorCoil;

                buttonProcessorConnectedEventArgs = null;
                processorCoilConnectedEventArgs = null;

                ProcessorConnected?.Invoke(this, EventArgs.Empty);
                ProcessorCoilConnected?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Needs parked coil arguments and consumes them, so the same coil is not built twice.
        /// </summary>
        private void CreateProcessorCoil()
        {
            processorCoil = coilFactory.Create(processorCoilConnectedEventArgs.CoilType, processorCoilConnectedEventArgs.CommunicationSocket);
            processorCoilConnectedEventArgs = null;
            ProcessorCoilConnected?.Invoke(this, EventArgs.Empty);
        }

        private void CreateProcessor(ProcessorConnectedEventArgs processorConnectedEventArgs)
        {
            processor = processorFactory.Create(processorConnectedEventArgs.Type, processorConnectedEventArgs.CommunicationSocket, processorConnectedEventArgs.Activator);
            ProcessorConnected?.Invoke(this, EventArgs.Empty);
        }

        private void CreateTelemetryAndFittingModule(ProcessorConnectedEventArgs processorConnectedEventArgs)
        {
            telemetryAndFittingModule = new TelemetryAndFittingModule(processorConnectedEventArgs.CommunicationSocket, processorConnectedEventArgs.Type);
            TelemetryAndFittingModuleLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Also clears parked coil arguments, so a coil that disconnected before any processor
        /// arrived is not built later.
        /// </summary>
        private void DeleteProcessorCoil()
        {
            processorCoil = null;
            processorCoilConnectedEventArgs = null;

            ProcessorCoilDisconnected?.Invoke(this, EventArgs.Empty);
        }

        private void DeleteTelemetryAndFittingModule()
        {
            telemetryAndFittingModule?.Dispose();
            telemetryAndFittingModule = null;

            TelemetryAndFittingModuleUnloaded?.Invoke(this, EventArgs.Empty);
        }

        private void DeleteProcessor()
        {
            processor?.Dispose();
            processor = null;
            // Clearing pending button arguments stops a later coil from pairing with a processor
            // that is gone.
            buttonProcessorConnectedEventArgs = null;

            ProcessorDisconnected?.Invoke(this, EventArgs.Empty);
        }

        #region Disposing

        /// <summary>
        /// Only detaches from the port, and only on the Dispose() path; the finalizer passes false
        /// and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                hardwarePort.UnsetObserver();
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~ConnectedHardware()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// The lock guards only the read of the field; the caller uses the returned reference after
        /// the lock is released.
        /// </summary>
        public IProcessor GetProcessor()
        {
            lock (lockInstance)
            {
                return processor;
            }
        }

        public IProcessorCoil GetProcessorCoil()
        {
            lock (lockInstance)
            {
                return processorCoil;
            }
        }

        public ITelemetryAndFittingModule GetTelemetryAndFittingModule()
        {
            lock (lockInstance)
            {
                return telemetryAndFittingModule;
            }
        }
    }
}
