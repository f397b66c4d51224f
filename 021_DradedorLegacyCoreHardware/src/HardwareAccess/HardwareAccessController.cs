/*
 * Keeps one session factory per hardware port and hands out at most one live session per port at a
 * time. AddHardwarePort builds each factory with processor, coil and button-processor factories
 * resolved from the Unity container and with its own BlockedLockingStrategy. Commands on one port
 * are therefore serialized, while different ports run independently. Connect and disconnect events
 * flow from each port's ConnectedHardware, through its factory (which attaches the port and
 * current information), up to this controller's events. All dictionary access happens under
 * factoriesLock, and removing a port or disposing the controller detaches events before disposing
 * the factories.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using JetBrains.Annotations;
using Dradedor.Legacy.Core.Hardware.Contracts.Coils;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.Hardware.Contracts.Processors;
using Dradedor.Legacy.Core.Hardware.HardwareAccess.LockingStrategies;
using Unity;

// ReSharper disable CheckNamespace
namespace Dradedor.Legacy.Core.Hardware.HardwareAccess
// ReSharper restore CheckNamespace
{
    /// <summary>
    ///     Access controller for hardware.
    ///     The hardware access controller manages the access to the pysical hardware on different ports (e.g. USB, Bluetooth).
    ///     Hardwares can be added and removed from the controller based on the connection state on the port.
    ///     On the basis of a hardware port a hardware session can be created for executing actions on hardware.
    /// </summary>
    internal class HardwareAccessController : IHardwareAccessController, IDisposable
    {
        /// <summary>
        /// Only used when a port is added, to resolve the factories that port's ConnectedHardware
        /// is built from.
        /// </summary>
        [NotNull]
        private readonly IUnityContainer unityContainer;

        /// <summary>
        /// Guards every read and write of factories, so each ContainsKey check and the Add, Remove
        /// or lookup that follows it act as one step across threads.
        /// </summary>
        [NotNull]
        private readonly object factoriesLock = new object();

        /// <summary>
        /// Maps each port to its factory. Keys are compared by the port's own equality, so adding
        /// an equal port a second time throws.
        /// </summary>
        [NotNull]
        private readonly IDictionary<IHardwarePort, HardwareSessionFactory> factories =
            new ConcurrentDictionary<IHardwarePort, HardwareSessionFactory>();

        /// <summary>
        /// The container must have IProcessorFactory, IProcessorCoilFactory and
        /// IButtonProcessorFactory registered. They are resolved later, in AddHardwarePort, not
        /// here.
        /// </summary>
        public HardwareAccessController([NotNull] IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer;
        }

        /// <inheritdoc />
        public void AddHardwarePort(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                // A port can be registered only once. A second add with the same key throws before
                // anything is resolved or created.
                if (factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("Hardware port already in hardware access controller!");

                // Resolved per added port, so whether ports share these instances depends on how
                // they are registered in the container.
                IProcessorFactory processorFactory = unityContainer.Resolve<IProcessorFactory>();
                IProcessorCoilFactory processorCoilFactory = unityContainer.Resolve<IProcessorCoilFactory>();
                IButtonProcessorFactory buttonProcessorFactory = unityContainer.Resolve<IButtonProcessorFactory>();
                // Each port gets a new BlockedLockingStrategy, which every session later created
                // on this port shares. Two ports never wait on each other's lock.
                var factory = new HardwareSessionFactory(
                    hardwarePort, new BlockedLockingStrategy(), processorFactory, processorCoilFactory, buttonProcessorFactory);

                // Subscribing before the Add keeps every stored factory wired to this controller's
                // events; RemoveHardwarePort and Dispose undo this.
                RegisterFactoryEvents(factory);

                factories.Add(hardwarePort, factory);
            }
        }

        /// <inheritdoc />
        public void RemoveHardwarePort(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                // Removing an unknown port is an error, not a no-op.
                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("Hardware port does not exist!");

                // Detaching first means nothing the factory raises while disposing its session and
                // ConnectedHardware reaches this controller's subscribers.
                DeregisterFactoryEvents(factories[hardwarePort]);

                // Disposing the factory ends any active session on the port, so decorators handed
                // out earlier throw on their next command.
                factories[hardwarePort].Dispose();
                factories.Remove(hardwarePort);
            }
        }

        /// <inheritdoc />
        public IHardwareSession GetHardwareSession(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                // Throws only for an unregistered port. A registered port with nothing plugged in
                // still yields a session, whose GetProcessor and GetProcessorCoil then return
                // null.
                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                // The factory throws InvalidOperationException if the previous session for this
                // port has not been disposed yet. Holding factoriesLock keeps two callers from
                // both passing that check.
                return factories[hardwarePort].CreateHardwareSession();
            }
        }

        /// <inheritdoc />
        public bool CanCreateHardwareSession(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                // The answer reflects the moment of the call; another thread may create a session
                // before the caller acts on it.
                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].CanCreateHardwareSession();
            }
        }

        /// <inheritdoc />
        public bool IsProcessorConnected(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");
                // True when ConnectedHardware currently returns a processor object, whether or not
                // a session exists.
                return factories[hardwarePort].ConnectedHardware.GetProcessor() != null;
            }
        }

        /// <inheritdoc />
        public bool IsProcessorCoilConnected(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                // Same check as IsProcessorConnected, but for the coil.
                return factories[hardwarePort].ConnectedHardware.GetProcessorCoil() != null;
            }
        }

        /// <inheritdoc />
        public ProcessorInformation GetConnectedProcessorInformation(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");
                return factories[hardwarePort].ConnectedHardware.CurrentProcessorInformation;
            }
        }

        /// <inheritdoc />
        public ProcessorCoilInformation GetConnectedProcessorCoilInformation(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");
                return factories[hardwarePort].ConnectedHardware.CurrentCoilInformation;
            }
        }

        /// <inheritdoc />
        public event EventHandler<ProcessorConnectedOnPortEventArgs> ProcessorConnected;

        /// <inheritdoc />
        public event EventHandler<ProcessorDisconnectedOnPortEventArgs> ProcessorDisconnected;

        /// <inheritdoc />
        public event EventHandler<ProcessorCoilConnectedOnPortEventArgs> ProcessorCoilConnected;

        /// <inheritdoc />
        public event EventHandler<ProcessorCoilDisconnectedOnPortEventArgs> ProcessorCoilDisconnected;

        /// <summary>
        /// Wires the four factory events to the forwarders below. DeregisterFactoryEvents must
        /// mirror it exactly, so a removed port's factory keeps no reference back to this
        /// controller.
        /// </summary>
        private void RegisterFactoryEvents(HardwareSessionFactory hardwareSessionFactory)
        {
            hardwareSessionFactory.ProcessorConnected += HardwareSessionFactory_ProcessorConnected;
            hardwareSessionFactory.ProcessorDisconnected += HardwareSessionFactory_ProcessorDisconnected;
            hardwareSessionFactory.ProcessorCoilConnected += HardwareSessionFactory_ProcessorCoilConnected;
            hardwareSessionFactory.ProcessorCoilDisconnected += HardwareSessionFactory_ProcessorCoilDisconnected;
        }

        private void DeregisterFactoryEvents(HardwareSessionFactory hardwareSessionFactory)
        {
            hardwareSessionFactory.ProcessorConnected -= HardwareSessionFactory_ProcessorConnected;
            hardwareSessionFactory.ProcessorDisconnected -= HardwareSessionFactory_ProcessorDisconnected;
            hardwareSessionFactory.ProcessorCoilConnected -= HardwareSessionFactory_ProcessorCoilConnected;
            hardwareSessionFactory.ProcessorCoilDisconnected -= HardwareSessionFactory_ProcessorCoilDisconnected;
        }

        /// <summary>
        /// Each forwarder re-raises the factory's event with this controller as sender and passes
        /// the port-tagged arguments through unchanged.
        /// </summary>
        private void HardwareSessionFactory_ProcessorCoilDisconnected(object sender, ProcessorCoilDisconnectedOnPortEventArgs e)
        {
            ProcessorCoilDisconnected?.Invoke(this, e);
        }

        private void HardwareSessionFactory_ProcessorCoilConnected(object sender, ProcessorCoilConnectedOnPortEventArgs e)
        {
            ProcessorCoilConnected?.Invoke(this, e);
        }

        private void HardwareSessionFactory_ProcessorDisconnected(object sender, ProcessorDisconnectedOnPortEventArgs e)
        {
            ProcessorDisconnected?.Invoke(this, e);
        }

        private void HardwareSessionFactory_ProcessorConnected(object sender, ProcessorConnectedOnPortEventArgs e)
        {
            ProcessorConnected?.Invoke(this, e);
        }

        /// <summary>
        /// Only the explicit Dispose path tears factories down; the finalizer passes false and
        /// touches no managed objects. The loop runs under factoriesLock, so concurrent Add or
        /// Remove calls wait until every factory is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (factoriesLock)
                {
                    foreach (KeyValuePair<IHardwarePort, HardwareSessionFactory> kvp in factories)
                    {
                        HardwareSessionFactory factory = kvp.Value;
                        DeregisterFactoryEvents(factory);
                        factory.Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~HardwareAccessController()
        {
            Dispose(false);
        }

        /// <summary>
        /// Owns one port's ConnectedHardware and the current session on it. It turns
        /// ConnectedHardware's plain events into event arguments tagged with the port.
        /// </summary>
        private sealed class HardwareSessionFactory : IDisposable
        {
            /// <summary>
            /// The most recently created session. It is replaced only after it has ended, so at
            /// most one live session exists per factory.
            /// </summary>
            [CanBeNull]
            private HardwareSession current;

            [NotNull]
            private readonly IHardwarePort hardwarePort;

            [NotNull]
            private readonly ILockingStrategy lockingStrategy;

            public ConnectedHardware ConnectedHardware { get; }

            public HardwareSessionFactory(IHardwarePort hardwarePort, ILockingStrategy lockingStrategy,
                IProcessorFactory processorFactory, IProcessorCoilFactory processorCoilFactory,
                IButtonProcessorFactory buttonProcessorFactory)
            {
                // ConnectedHardware is created here from the port, so this factory owns it and
                // disposes it.
                ConnectedHardware = new ConnectedHardware(hardwarePort, processorFactory, processorCoilFactory, buttonProcessorFactory);

                this.hardwarePort = hardwarePort;
                this.lockingStrategy = lockingStrategy;
                // From this point on, connect and disconnect events are forwarded.
                RegisterConnectedHardwareEvents();
            }

            public event EventHandler<ProcessorConnectedOnPortEventArgs> ProcessorConnected;

            public event EventHandler<ProcessorDisconnectedOnPortEventArgs> ProcessorDisconnected;

            public event EventHandler<ProcessorCoilConnectedOnPortEventArgs> ProcessorCoilConnected;

            public event EventHandler<ProcessorCoilDisconnectedOnPortEventArgs> ProcessorCoilDisconnected;

            private void RegisterConnectedHardwareEvents()
            {
                ConnectedHardware.ProcessorCoilConnected += ConnectedHardware_ProcessorCoilConnected;
                ConnectedHardware.ProcessorCoilDisconnected += ConnectedHardware_ProcessorCoilDisconnected;
                ConnectedHardware.ProcessorConnected += ConnectedHardware_ProcessorConnected;
                ConnectedHardware.ProcessorDisconnected += ConnectedHardware_ProcessorDisconnected;
            }

            private void DeregisterConnectedHardwareEvents()
            {
                ConnectedHardware.ProcessorCoilConnected -= ConnectedHardware_ProcessorCoilConnected;
                ConnectedHardware.ProcessorCoilDisconnected -= ConnectedHardware_ProcessorCoilDisconnected;
                ConnectedHardware.ProcessorConnected -= ConnectedHardware_ProcessorConnected;
                ConnectedHardware.ProcessorDisconnected -= ConnectedHardware_ProcessorDisconnected;
            }

            private void ConnectedHardware_ProcessorDisconnected(object sender, EventArgs e)
            {
                // The original sender from ConnectedHardware is passed on; the controller later
                // replaces it with itself.
                ProcessorDisconnected?.Invoke(sender, new ProcessorDisconnectedOnPortEventArgs(this.hardwarePort));
            }

            private void ConnectedHardware_ProcessorConnected(object sender, EventArgs e)
            {
                // The current information is read when the event is handled and paired with this
                // port.
                ProcessorConnected?.Invoke(sender, new ProcessorConnectedOnPortEventArgs(this.ConnectedHardware.CurrentProcessorInformation, this.hardwarePort));
            }

            private void ConnectedHardware_ProcessorCoilDisconnected(object sender, EventArgs e)
            {
                ProcessorCoilDisconnected?.Invoke(sender, new ProcessorCoilDisconnectedOnPortEventArgs(this.hardwarePort));
            }

            private void ConnectedHardware_ProcessorCoilConnected(object sender, EventArgs e)
            {
                ProcessorCoilConnected?.Invoke(sender, new ProcessorCoilConnectedOnPortEventArgs(this.ConnectedHardware.CurrentCoilInformation, this.hardwarePort));
            }

            /// <summary>
            /// Example: on the first call current is null, so the result is true. After
            /// CreateHardwareSession it is false. Once that session is disposed and HasEnded is
            /// true, it is true again.
            /// </summary>
            public bool CanCreateHardwareSession() { return current == null || current.HasEnded; }

            public HardwareSession CreateHardwareSession()
            {
                if (!CanCreateHardwareSession())
                    throw new InvalidOperationException("Can not create a new hardware session while another one is still active!");

                // The new session shares this factory's locking strategy and ConnectedHardware
                // with every earlier session.
                current = new HardwareSession(ConnectedHardware, lockingStrategy);

                return current;
            }

            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    DeregisterConnectedHardwareEvents();
                    // Ending the current session first makes its decorators reject further
                    // commands before the hardware behind them is disposed.
                    current?.Dispose();
                    ConnectedHardware?.Dispose();
                }
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            ~HardwareSessionFactory()
            {
                Dispose(false);
            }
        }
    }
}
