/*
 * Keeps one session factory per registered hardware port and answers queries about what is
 * attached to each port. Adding a port resolves the processor, coil and button factories from the
 * Unity container and builds a HardwareSessionFactory. That factory builds the port's
 * ConnectedHardware and turns its parameterless events into port-tagged events, which the
 * controller re-raises. Every public query takes the same lock, rejects a null port with
 * ArgumentException, and also throws ArgumentException for a port never added or already removed.
 * Per port, a new HardwareSession can be created only when there is no earlier one or it has
 * ended.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Coils;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Core.Hardware.Contracts.Processors;
using Dradedor.Core.Hardware.Contracts.TelemetryFittingModule;
using Dradedor.Core.Hardware.Coils;
using Dradedor.Core.Hardware.HardwareAccess.LockingStrategies;
using Dradedor.Core.Hardware.Processors;
using Unity;

namespace Dradedor.Core.Hardware.HardwareAccess
{
    internal sealed class HardwareAccessController : IHardwareAccessInternalController
    {
        private readonly IUnityContainer unityContainer;

        /// <summary>
        /// Serialises every access to the dictionary, including the check-then-act pairs in add and
        /// remove, which a concurrent dictionary alone would not make atomic.
        /// </summary>
        private readonly object factoriesLock = new object();

        /// <summary>
        /// Keyed by port instance under the port's own equality; each value owns the
        /// ConnectedHardware for that port.
        /// </summary>
        private readonly IDictionary<IHardwarePort, HardwareSessionFactory> factories = new ConcurrentDictionary<IHardwarePort, HardwareSessionFactory>();

        public HardwareAccessController(IUnityContainer unityContainer)
        {
            this.unityContainer = unityContainer;
        }

        /// <summary>
        /// Throws ArgumentException for a null or already added port. Each port gets the three
        /// factories resolved from the container at this call and its own new
        /// BlockedLockingStrategy.
        /// </summary>
        public void AddHardwarePort(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("Hardware port already in hardware access controller!");

                var processorFactory = unityContainer.Resolve<IProcessorFactory>();
                var processorCoilFactory = unityContainer.Resolve<IProcessorCoilFactory>();
                var buttonProcessorFactory = unityContainer.Resolve<IButtonProcessorFactory>();

                var hardwareSessionFactory = new HardwareSessionFactory(hardwarePort, new BlockedLockingStrategy(), processorFactory, processorCoilFactory, buttonProcessorFactory);
                // Handlers are attached before the entry is stored, so the new factory's events
                // reach the controller from the moment it becomes visible to queries.
                RegisterFactoryEvents(hardwareSessionFactory);
                factories.Add(hardwarePort, hardwareSessionFactory);
            }
        }

        /// <summary>
        /// Unhooks events first so nothing raised during disposal reaches the controller's
        /// subscribers. It then disposes the factory, which disposes any current session and
        /// detaches the port observer, and finally drops the entry.
        /// </summary>
        public void RemoveHardwarePort(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("Hardware port does not exist!");

                DeregisterFactoryEvents(factories[hardwarePort]);
                factories[hardwarePort].Dispose();
                factories.Remove(hardwarePort);
            }
        }

        /// <summary>
        /// False while a Button3 processor is still waiting for its coil, because no processor
        /// object exists yet.
        /// </summary>
        public bool IsProcessorConnected(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].ConnectedHardware.GetProcessor() != null;
            }
        }

        /// <summary>
        /// A coil that connected before any processor is only parked, so it counts as not connected
        /// here.
        /// </summary>
        public bool IsProcessorCoilConnected(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].ConnectedHardware.GetProcessorCoil() != null;
            }
        }

        /// <summary>
        /// True only while a telemetry-and-fitting module object is held for the port.
        /// </summary>
        public bool IsTelemetryAndFittingModuleLoaded(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].ConnectedHardware.GetTelemetryAndFittingModule() != null;
            }
        }

        /// <summary>
        /// Null when no processor object is present; the read also takes the ConnectedHardware lock
        /// inside this one.
        /// </summary>
        public ProcessorInformation GetConnectedProcessorInformation(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].ConnectedHardware.CurrentProcessorInformation;
            }
        }

        /// <summary>
        /// Null when no coil object is present.
        /// </summary>
        public ProcessorCoilInformation GetConnectedProcessorCoilInformation(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].ConnectedHardware.CurrentCoilInformation;
            }
        }

        /// <summary>
        /// Null when no module is loaded.
        /// </summary>
        public TelemetryAndFittingModuleInformation GetLoadedTelemetryAndFittingModuleInformation(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].ConnectedHardware.CurrentTelemetryAndFittingModuleInformation;
            }
        }

        /// <summary>
        /// Each event carries the port it came from, so one subscriber can serve every registered
        /// port.
        /// </summary>
        public event EventHandler<ProcessorConnectedOnPortEventArgs> ProcessorConnected;
        public event EventHandler<ProcessorDisconnectedOnPortEventArgs> ProcessorDisconnected;
        public event EventHandler<ProcessorCoilConnectedOnPortEventArgs> ProcessorCoilConnected;
        public event EventHandler<ProcessorCoilDisconnectedOnPortEventArgs> ProcessorCoilDisconnected;
        public event EventHandler<TelemetryAndFittingModuleLoadedOnPortEventArgs> TelemetryAndFittingModuleLoaded;
        public event EventHandler<TelemetryAndFittingModuleUnloadedOnPortEventArgs> TelemetryAndFittingModuleUnloaded;

        /// <summary>
        /// The factory throws InvalidOperationException while the port's previous session has not
        /// ended; CanCreateHardwareSession checks the same condition without throwing.
        /// </summary>
        public HardwareSession GetHardwareSession(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].CreateHardwareSession();
            }
        }

        /// <summary>
        /// The answer can change once the lock is released, so a later GetHardwareSession call may
        /// still throw.
        /// </summary>
        public bool CanCreateHardwareSession(IHardwarePort hardwarePort)
        {
            lock (factoriesLock)
            {
                ThrowIfHardwarePortIsNull(hardwarePort);

                if (!factories.ContainsKey(hardwarePort))
                    throw new ArgumentException("No connected hardware instance found for this hardware port!");

                return factories[hardwarePort].CanCreateHardwareSession();
            }
        }

        /// <summary>
        /// Null ports raise ArgumentException, not ArgumentNullException, in every public method
        /// here.
        /// </summary>
        private static void ThrowIfHardwarePortIsNull(IHardwarePort hardwarePort)
        {
            if (hardwarePort == null)
                throw new ArgumentException("Hardware port should not be null.");
        }

        /// <summary>
        /// DeregisterFactoryEvents must remove exactly these six handlers, or a removed factory
        /// keeps the controller reachable through its events.
        /// </summary>
        private void RegisterFactoryEvents(HardwareSessionFactory hardwareSessionFactory)
        {
            hardwareSessionFactory.ProcessorConnected += HardwareSessionFactory_ProcessorConnected;
            hardwareSessionFactory.ProcessorDisconnected += HardwareSessionFactory_ProcessorDisconnected;
            hardwareSessionFactory.ProcessorCoilConnected += HardwareSessionFactory_ProcessorCoilConnected;
            hardwareSessionFactory.ProcessorCoilDisconnected += HardwareSessionFactory_ProcessorCoilDisconnected;
            hardwareSessionFactory.TelemetryAndFittingModuleLoaded += HardwareSessionFactory_TelemetryAndFittingModuleLoaded;
            hardwareSessionFactory.TelemetryAndFittingModuleUnloaded += HardwareSessionFactory_TelemetryAndFittingModuleUnloaded;
        }

        private void DeregisterFactoryEvents(HardwareSessionFactory hardwareSessionFactory)
        {
            hardwareSessionFactory.ProcessorConnected -= HardwareSessionFactory_ProcessorConnected;
            hardwareSessionFactory.ProcessorDisconnected -= HardwareSessionFactory_ProcessorDisconnected;
            hardwareSessionFactory.ProcessorCoilConnected -= HardwareSessionFactory_ProcessorCoilConnected;
            hardwareSessionFactory.ProcessorCoilDisconnected -= HardwareSessionFactory_ProcessorCoilDisconnected;
            hardwareSessionFactory.TelemetryAndFittingModuleLoaded -= HardwareSessionFactory_TelemetryAndFittingModuleLoaded;
            hardwareSessionFactory.TelemetryAndFittingModuleUnloaded -= HardwareSessionFactory_TelemetryAndFittingModuleUnloaded;
        }

        /// <summary>
        /// These forwarders pass the factory's event args on unchanged, with the controller as
        /// sender.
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

        private void HardwareSessionFactory_TelemetryAndFittingModuleLoaded(object sender, TelemetryAndFittingModuleLoadedOnPortEventArgs e)
        {
            TelemetryAndFittingModuleLoaded?.Invoke(this, e);
        }

        private void HardwareSessionFactory_TelemetryAndFittingModuleUnloaded(object sender, TelemetryAndFittingModuleUnloadedOnPortEventArgs e)
        {
            TelemetryAndFittingModuleUnloaded?.Invoke(this, e);
        }

        #region Disposing

        /// <summary>
        /// Unhooks and disposes every factory under the lock; only the Dispose() path runs this,
        /// since the finalizer passes false.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (factoriesLock)
                {
                    // Holding factoriesLock while enumerating keeps add and remove from changing
                    // the dictionary mid-loop.
                    foreach (var keyValuePair in factories)
                    {
                        var factory = keyValuePair.Value;
                        DeregisterFactoryEvents(factory);
                        factory.Dispose();
                    }
                }
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~HardwareAccessController()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Owns one port's ConnectedHardware and its current session, and adds the port to every
        /// event it passes on.
        /// </summary>
        private sealed class HardwareSessionFactory : IDisposable
        {
            /// <summary>
            /// The most recently created session; it stays referenced after it ends until the next
            /// one replaces it.
            /// </summary>
            private HardwareSession current;

            private readonly IHardwarePort hardwarePort;

            /// <summary>
            /// Shared by every session this factory creates for the port.
            /// </summary>
            private readonly ILockingStrategy lockingStrategy;

            internal HardwareSessionFactory(IHardwarePort hardwarePort, ILockingStrategy lockingStrategy, IProcessorFactory processorFactory, IProcessorCoilFactory processorCoilFactory, IButtonProcessorFactory buttonProcessorFactory)
            {
                // Building ConnectedHardware registers it as the port's observer; its events are
                // subscribed only afterwards, at the end of this constructor.
                ConnectedHardware = new ConnectedHardware(hardwarePort, processorFactory, processorCoilFactory, buttonProcessorFactory);
                this.hardwarePort = hardwarePort;
                this.lockingStrategy = lockingStrategy;
                RegisterConnectedHardwareEvents();
            }

            /// <summary>
            /// Exposed so the controller can run its queries directly against the port's live
            /// hardware state.
            /// </summary>
            internal ConnectedHardware ConnectedHardware { get; }

            internal event EventHandler<ProcessorConnectedOnPortEventArgs> ProcessorConnected;
            internal event EventHandler<ProcessorDisconnectedOnPortEventArgs> ProcessorDisconnected;
            internal event EventHandler<ProcessorCoilConnectedOnPortEventArgs> ProcessorCoilConnected;
            internal event EventHandler<ProcessorCoilDisconnectedOnPortEventArgs> ProcessorCoilDisconnected;
            internal event EventHandler<TelemetryAndFittingModuleLoadedOnPortEventArgs> TelemetryAndFittingModuleLoaded;
            internal event EventHandler<TelemetryAndFittingModuleUnloadedOnPortEventArgs> TelemetryAndFittingModuleUnloaded;

            /// <summary>
            /// DeregisterConnectedHardwareEvents must undo exactly these six subscriptions.
            /// </summary>
            private void RegisterConnectedHardwareEvents()
            {
                ConnectedHardware.ProcessorCoilConnected += ConnectedHardware_ProcessorCoilConnected;
                ConnectedHardware.ProcessorCoilDisconnected += ConnectedHardware_ProcessorCoilDisconnected;
                ConnectedHardware.ProcessorConnected += ConnectedHardware_ProcessorConnected;
                ConnectedHardware.ProcessorDisconnected += ConnectedHardware_ProcessorDisconnected;
                ConnectedHardware.TelemetryAndFittingModuleLoaded += ConnectedHardwareTelemetryAndFittingModuleLoaded;
                ConnectedHardware.TelemetryAndFittingModuleUnloaded += ConnectedHardwareTelemetryAndFittingModuleUnloaded;
            }

            private void DeregisterConnectedHardwareEvents()
            {
                ConnectedHardware.ProcessorCoilConnected -= ConnectedHardware_ProcessorCoilConnected;
                ConnectedHardware.ProcessorCoilDisconnected -= ConnectedHardware_ProcessorCoilDisconnected;
                ConnectedHardware.ProcessorConnected -= ConnectedHardware_ProcessorConnected;
                ConnectedHardware.ProcessorDisconnected -= ConnectedHardware_ProcessorDisconnected;
                ConnectedHardware.TelemetryAndFittingModuleLoaded -= ConnectedHardwareTelemetryAndFittingModuleLoaded;
                ConnectedHardware.TelemetryAndFittingModuleUnloaded -= ConnectedHardwareTelemetryAndFittingModuleUnloaded;
            }

            /// <summary>
            /// The sender passed on is the ConnectedHardware instance; the controller's forwarders
            /// replace it with the controller.
            /// </summary>
            private void ConnectedHardware_ProcessorDisconnected(object sender, EventArgs e)
            {
                ProcessorDisconnected?.Invoke(sender, new ProcessorDisconnectedOnPortEventArgs(hardwarePort));
            }

            private void ConnectedHardware_ProcessorConnected(object sender, EventArgs e)
            {
                // Processor information is read when the event fires. ConnectedHardware raises it
                // synchronously while holding its own lock, and because that lock is re-entrant on
                // the same thread, the read returns the processor just created.
                ProcessorConnected?.Invoke(sender, new ProcessorConnectedOnPortEventArgs(ConnectedHardware.CurrentProcessorInformation, hardwarePort));
            }

            private void ConnectedHardware_ProcessorCoilDisconnected(object sender, EventArgs e)
            {
                // Disconnect arguments carry only the port, since the object is already gone when
                // this fires.
                ProcessorCoilDisconnected?.Invoke(sender, new ProcessorCoilDisconnectedOnPortEventArgs(hardwarePort));
            }

            private void ConnectedHardware_ProcessorCoilConnected(object sender, EventArgs e)
            {
                ProcessorCoilConnected?.Invoke(sender, new ProcessorCoilConnectedOnPortEventArgs(ConnectedHardware.CurrentCoilInformation, hardwarePort));
            }

            private void ConnectedHardwareTelemetryAndFittingModuleLoaded(object sender, EventArgs e)
            {
                // Module information is read the same way, after the module field has been set.
                TelemetryAndFittingModuleLoaded?.Invoke(sender, new TelemetryAndFittingModuleLoadedOnPortEventArgs(ConnectedHardware.CurrentTelemetryAndFittingModuleInformation, hardwarePort));
            }

            private void ConnectedHardwareTelemetryAndFittingModuleUnloaded(object sender, EventArgs e)
            {
                TelemetryAndFittingModuleUnloaded?.Invoke(sender, new TelemetryAndFittingModuleUnloadedOnPortEventArgs(hardwarePort));
            }

            /// <summary>
            /// True when no session was ever created or the last one reports HasEnded.
            /// </summary>
            internal bool CanCreateHardwareSession()
            {
                return current == null || current.HasEnded;
            }

            /// <summary>
            /// Throws while the current session is still active; otherwise it replaces it with a
            /// new session over the same ConnectedHardware and locking strategy.
            /// </summary>
            internal HardwareSession CreateHardwareSession()
            {
                if (!CanCreateHardwareSession())
                    throw new InvalidOperationException("Can not create a new hardware session while another one is still active!");

                current = new HardwareSession(ConnectedHardware, lockingStrategy);
                return current;
            }

            #region Disposing

            /// <summary>
            /// Unhooks first so disposal events are not forwarded, then disposes the current
            /// session and the ConnectedHardware, which unsets the port observer.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    DeregisterConnectedHardwareEvents();
                    current?.Dispose();
                    ConnectedHardware?.Dispose();
                }
            }

            public void Dispose()
            {
                // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            ~HardwareSessionFactory()
            {
                // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
                Dispose(false);
            }

            #endregion
        }
    }
}
