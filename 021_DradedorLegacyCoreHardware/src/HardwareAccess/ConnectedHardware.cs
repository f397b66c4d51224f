/*
 * Keeps track of the processor and coil that are currently attached through a hardware port. It
 * builds them from the connect and disconnect notifications the port sends once the constructor
 * registers this instance as its observer. The two parts may connect in either order. A coil that
 * comes before a regular processor is held as pending event args and built when that processor
 * arrives. A button processor instead waits for its coil, and the button processor factory then
 * builds both together. One lock guards all state, the public events are raised while it is held,
 * and Dispose unregisters from the port.
 */
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwarePortEvents;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using System;

namespace Dradedor.Legacy.Core.Hardware.HardwareAccess
{
    public class ConnectedHardware : IDisposable, IHardwareEventObserver
    {
        private readonly IHardwarePort hardwarePort;
        private readonly IProcessorFactory processorFactory;
        private readonly IProcessorCoilFactory coilFactory;
        private readonly IButtonProcessorFactory buttonProcessorFactory;
        /// <summary>
        /// Guards the built processor and coil and the two pending event-args fields; every handler
        /// and getter takes it.
        /// </summary>
        private readonly object lockInstance = new object(); 

        private IProcessor processor;
        private IProcessorCoil processorCoil;
        /// <summary>
        /// Button processor connection still waiting for its coil; cleared once both are built or
        /// when a button processor of the same type disconnects.
        /// </summary>
        private ProcessorConnectedEventArgs buttonProcessorConnectedEventArgs;
        /// <summary>
        /// Coil connection still waiting for a processor to appear.
        /// </summary>
        private ProcessorCoilConnectedEventArgs processorCoilConnectedEventArgs;

        public ConnectedHardware(
            IHardwarePort hardwarePort, IProcessorFactory processorFactory, IProcessorCoilFactory coilFactory, IButtonProcessorFactory buttonProcessorFactory
            )
        {
            this.hardwarePort = hardwarePort;
            this.processorFactory = processorFactory;
            this.coilFactory = coilFactory;
            this.buttonProcessorFactory = buttonProcessorFactory;
            // Registered last so that all factories are assigned before the port can call any
            // handler.
            this.hardwarePort.SetObserver(this);
        }

        public event EventHandler ProcessorConnected;
        public event EventHandler ProcessorDisconnected;
        public event EventHandler ProcessorCoilConnected;
        public event EventHandler ProcessorCoilDisconnected;

        public ProcessorInformation CurrentProcessorInformation
        {
            // Null while no processor is built.
            get { lock (lockInstance) { return this.processor?.Information; } }
        }

        public ProcessorCoilInformation CurrentCoilInformation
        {
            get { lock (lockInstance) { return this.processorCoil?.Information; } }
        }

        public void OnProcessorConnected(ProcessorConnectedEventArgs e)
        {
            lock (lockInstance)
            {
                try
                {
                    // Connect processor and coil

                    if (e.Type == Core.CommonTypes.ProcessorType.ButtonProcessor)
                    {
                        // A button processor is never built alone: if a coil is already pending,
                        // both are built now; otherwise the args wait for
                        // OnProcessorCoilConnected.
                        this.buttonProcessorConnectedEventArgs = e;
                        this.TryCreateProcessorWithIntegratedCoil();
                    }
                    else
                    {
                        // A regular processor is built at once, and a coil that arrived earlier is
                        // built right after it and its pending args dropped.
                        this.processor = this.processorFactory.Create(e.Type, e.CommunicationSocket, e.Activator);
                        if (null != this.processorCoilConnectedEventArgs)
                        {
                            this.processorCoil = this.coilFactory.Create(this.processorCoilConnectedEventArgs.CoilType, this.processorCoilConnectedEventArgs.CommunicationSocket);
                            this.processorCoilConnectedEventArgs = null;
                        }
                    }

                    // Notify external parties of changes

                    if (null != this.processor)
                    {
                        // If a button processor is still waiting for its coil and no processor
                        // existed before, processor is null here and the events come later from
                        // OnProcessorCoilConnected.
                        this.ProcessorConnected?.Invoke(this, EventArgs.Empty);
                    }
                    if (null != this.processorCoil)
                    {
                        this.ProcessorCoilConnected?.Invoke(this, EventArgs.Empty);
                    }
                }
                catch(Exception)
                {
                    // On a failed build the processor and pending button args are cleared before
                    // the exception goes back to the port.
                    this.processor = null;
                    this.buttonProcessorConnectedEventArgs = null;
                    throw;
                }

            }
        }

        public void OnProcessorDisconnected(ProcessorDisconnectedEventArgs e)
        {
            lock (lockInstance)
            {
                // Pending button args are matched by type only, since no serial number is known
                // yet.
                if (this.buttonProcessorConnectedEventArgs != null && this.buttonProcessorConnectedEventArgs.Type == e.Type)
                {
                    this.buttonProcessorConnectedEventArgs = null;
                }
                // Only a disconnect that matches the built processor's type and serial number
                // removes it; ProcessorDisconnected fires before ProcessorCoilDisconnected, and
                // the coil goes with the processor.
                if (this.processor != null && this.processor.Information.Type == e.Type && this.processor.Information.SerialNumber == e.SerialNumber)
                {
                    this.processor = null;
                    this.ProcessorDisconnected?.Invoke(this, EventArgs.Empty);
                    if (this.processorCoil != null)
                    {
                        this.processorCoil = null;
                        this.ProcessorCoilDisconnected?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        public void OnProcessorCoilConnected(ProcessorCoilConnectedEventArgs e)
        {
            lock (lockInstance)
            {
                try
                {
                    // With a button processor pending, the coil is paired with it; a coil type
                    // other than ButtonCoil makes TryCreateProcessorWithIntegratedCoil throw
                    // NotSupportedException.
                    if (null != this.buttonProcessorConnectedEventArgs)
                    {
                        this.processorCoilConnectedEventArgs = e;
                        this.TryCreateProcessorWithIntegratedCoil();
                    }
                    else if (null == this.processor)
                    {
                        // wait for processor

                        this.processorCoilConnectedEventArgs = e;
                    }
                    else
                    {
                        // A processor already exists, so the coil is built directly.
                        this.processorCoil = this.coilFactory.Create(e.CoilType, e.CommunicationSocket);

                        // From now on hardware writing is possible
                    }

                    // A coil parked while waiting for a processor raises nothing; for a button
                    // processor pair, ProcessorConnected fires here and then
                    // ProcessorCoilConnected.
                    if (null != this.processor)
                    {
                        if (this.processor.Information.Type == Core.CommonTypes.ProcessorType.ButtonProcessor)
                        {
                            // Button processor with integrated coil is ready regarding hardware writing
                            // (External parties are only notified about integrated processor/coil combination, not about plugged coil)
                            this.ProcessorConnected?.Invoke(this, EventArgs.Empty);
                        }
                        this.ProcessorCoilConnected?.Invoke(this, EventArgs.Empty);
                    }
                }
                catch (Exception)
                {
                    // Pending button processor args are left in place on failure, so a later coil
                    // can still pair with that button processor.
                    this.processorCoil = null;
                    this.processorCoilConnectedEventArgs = null;
                    throw;
                }
            }
        }

        /// <summary>
        /// Does nothing unless both pending args are set; both are cleared only after the factory
        /// returns, so a throw leaves them pending.
        /// </summary>
        private void TryCreateProcessorWithIntegratedCoil()
        {
            if (null != this.buttonProcessorConnectedEventArgs && null != this.processorCoilConnectedEventArgs)
            {
                // For example, a button processor followed by any coil other than ButtonCoil
                // throws here before the factory is called.
                if (this.processorCoilConnectedEventArgs.CoilType != Core.CommonTypes.CoilType.ButtonCoil)
                {
                    throw new NotSupportedException($"Processor type '{this.buttonProcessorConnectedEventArgs.Type}' does not support coil type '{this.processorCoilConnectedEventArgs.CoilType}'.");
                }

                (this.processor, this.processorCoil) = this.buttonProcessorFactory.Create(
                    this.buttonProcessorConnectedEventArgs.Type, this.buttonProcessorConnectedEventArgs.CommunicationSocket, this.buttonProcessorConnectedEventArgs.Activator,
                    this.processorCoilConnectedEventArgs.CoilType, this.processorCoilConnectedEventArgs.CommunicationSocket
                    );
                this.buttonProcessorConnectedEventArgs = null;
                this.processorCoilConnectedEventArgs = null;

            }
        }

        public void OnProcessorCoilDisconnected(ProcessorCoilDisconnectedEventArgs e)
        {
            lock (lockInstance)
            {
                // Any coil disconnect clears both the built coil and the pending coil args.
                this.processorCoil = null;
                this.processorCoilConnectedEventArgs = null;
                if (this.processor != null && this.processor.Information.Type == Core.CommonTypes.ProcessorType.ButtonProcessor)
                {
                    // Button processor with integrated coil is not ready anymore regarding hardware writing
                    this.processor = null;
                    // ProcessorDisconnected is raised before ProcessorCoilDisconnected, and the
                    // latter fires even when no coil was built.
                    this.ProcessorDisconnected?.Invoke(this, EventArgs.Empty);
                }
                this.ProcessorCoilDisconnected?.Invoke(this, EventArgs.Empty); ;
            }
        }

        /// <summary>
        /// The reference is read under the lock, but a handler may replace or clear the field once
        /// the caller holds it.
        /// </summary>
        public IProcessor GetProcessor()
        {
            lock (lockInstance)
            {
                return this.processor;
            }
        }

        public IProcessorCoil GetProcessorCoil()
        {
            lock (lockInstance)
            {
                return this.processorCoil;
            }
        }

        /// <summary>
        /// The port is only touched on an explicit Dispose, because managed references should not
        /// be used from a finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.hardwarePort.UnsetObserver();
            }
        }

        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        ~ConnectedHardware()
        {
            this.Dispose(disposing: false);
        }
    }
}
