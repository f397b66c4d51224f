/*
 * Connects a processor reached over BLE to the legacy hardware-port event model.
 * BluetoothLeProcessorAdapter connects to the peripheral by its Uuid and builds an I2C session on
 * that connection. BiMoCuLegacyToMfdDriverConnector asks the adapter for a session, wraps it in a
 * LegacyProcessorI2cSocket and announces it through its own LegacyHardwarePort to the observer
 * that is set. The socket turns each batch of legacy I2C read, write and sleep commands into the
 * session's command types, runs them in one call and maps the outcomes back. SetObserver has to
 * come before HighLevelConnect, because events raised while no observer is set are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Arendi.BleLibrary;
using Arendi.BleLibrary.Remote;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c;
using LegacyProcessorType = Dradedor.Core.CommonTypes.ProcessorType;
using LegacySide = Dradedor.Core.CommonTypes.EarSide;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Core.Hardware.Contracts.Connectivity;
using Dradedor.Core.Hardware.Contracts.Processors;
using IHardwarePort = Dradedor.Core.Hardware.Contracts.HardwareAccess.IHardwarePort;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;
using IHardwareEventObserver = Dradedor.Core.Hardware.Contracts.HardwareAccess.IHardwareEventObserver;
using Dradedor.Core.Hardware.Simulation.Contracts.Coils;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    /// <summary>
    /// Every Create first drops any earlier peripheral connection and then opens a new one, so an
    /// adapter holds at most one peripheral at a time. The serial number given to the constructor
    /// becomes the base-class ID.
    /// </summary>
    internal class BluetoothLeProcessorAdapter : BleProcessorI2cSessionCreatorBase
    {
        /// <summary>
        /// Handed to every BleProcessorI2cSessionCreator this adapter builds.
        /// </summary>
        private const int DeviceAddress = 6;
        private const int CreateConnectionTimeoutInMilliseconds = 15000;

        private readonly IBluetoothLe _bluetoothLe;
        /// <summary>
        /// The current connection: null until the first Create, then replaced by each later Create.
        /// </summary>
        private IPeripheral _peripheral;
        private readonly IEnumerable<IProcessorKeyGenerator> _processorKeyGenerators;
        private readonly Uuid _uuid;
        private bool _disposed;

        public Uuid Uuid => _uuid;

        /// <summary>
        /// Both services are looked up here, so a container without IBluetoothLe fails at
        /// construction rather than at connect time.
        /// </summary>
        public BluetoothLeProcessorAdapter(IService thor,
            LegacyProcessorType legacyType,
            string serialNumber,
            Uuid uuid)
            : base(legacyType, serialNumber)
        {
            _uuid = uuid;
            _bluetoothLe = thor.FindService<IBluetoothLe>() ??
                           throw new InvalidOperationException(
                               $"{nameof(IBluetoothLe)} is required to work with BLE processors.");
            // Only a null result throws. An empty sequence of key generators passes this check.
            _processorKeyGenerators = thor.FindServices<IProcessorKeyGenerator>() ??
                                      throw new ArgumentException(
                                          $"No instance of {nameof(IProcessorKeyGenerator)} is registered.");
        }

        /// <summary>
        /// Any failure, from connecting or from building the session, is logged and then rethrown
        /// with a bare throw, which keeps the original exception and its stack trace for the
        /// caller.
        /// </summary>
        public override IProcessorI2cSession Create(CancellationToken cancellationToken = default)
        {
            try
            {
                CreateConnection(cancellationToken);
                // A new session creator is built around the new peripheral on every call. No
                // creator is kept between calls.
                var sessionCreator = new BleProcessorI2cSessionCreator(_peripheral, _processorKeyGenerators,
                    DeviceAddress);
                return sessionCreator.Create(cancellationToken);
            }
            catch (Exception ex)
            {
                PortableLogger.Instance.Debug("SESSION", $"Error creating session for {Uuid}: {ex.Message}");
                throw;
            }
        }

        private void CreateConnection(CancellationToken cancellationToken = default)
        {
            PortableLogger.Instance.Debug(Constants.LogTag,
                $"Disconnect the peripheral {Uuid} if still connected...");
            // Closing the old connection first means a reconnect does not leave the previous
            // peripheral connected next to the new one.
            _peripheral?.DisconnectAndDispose();
            // Failures or cancellation from connecting propagate out of this method, and Create
            // logs and rethrows them.
            _peripheral = Uuid.CreateConnection(_bluetoothLe, ConnectionPriority.Medium,
                cancellationToken);
            PortableLogger.Instance.Debug(Constants.LogTag, $"Connection to the peripheral {Uuid} is up and running.");
        }

        /// <summary>
        /// Disconnect errors are swallowed. The calling thread then always blocks for 2000 ms, even
        /// when no peripheral exists, and any caller such as RebootOfProcessorInitiated waits for
        /// that pause before it reconnects.
        /// </summary>
        public override void DisposeSession()
        {
            try
            {
                _peripheral?.DisconnectAndDispose();
            }
            catch (Exception)
            {
                // nothing to do
            }
            Thread.Sleep(2000);
        }

        /// <summary>
        /// The body runs at most once. A finalizer call (disposing false) only sets the flag and
        /// leaves the peripheral alone; only an explicit Dispose disconnects it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (!disposing)
            {
                return;
            }

            _peripheral?.DisconnectAndDispose();
        }
    }

    /// <summary>
    /// This class connects legacy ISA with MFD 
    /// </summary>
    class BiMoCuLegacyToMfdDriverConnector: IHardwarePort, IDisposable
    {
        /// <summary>
        /// Each connector owns its own port and forwards observer calls to it. All connect,
        /// disconnect and coil events reach the observer through this port.
        /// </summary>
        private readonly LegacyHardwarePort _legacyHardwarePort;
        private readonly LegacyProcessorType _legacyProcessorType;
        private readonly int _deviceAddress;
        /// <summary>
        /// Supplies the I2C sessions. The connector never disposes this adapter; its Dispose only
        /// sends a disconnect event and clears the observer.
        /// </summary>
        private readonly BleProcessorI2cSessionCreatorBase _bluetoothLeProcessorAdapter;
        /// <summary>
        /// The most recent session. Each CreateSocket disposes it and replaces it, so a socket
        /// handed out earlier keeps a reference to a session that has been disposed.
        /// </summary>
        private IProcessorI2cSession _i2CSession;
        private bool _disposed;
        /// <summary>
        /// GetCurrentMethod here yields this class's constructor, so the logger is keyed to this
        /// connector type.
        /// </summary>
        private Dradedor.Core.Utility.Logging.ILogger _logger = Dradedor.Core.Utility.Logging.LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public BiMoCuLegacyToMfdDriverConnector(BleProcessorI2cSessionCreatorBase bluetoothLeProcessorAdapter)
        {
            _legacyHardwarePort = new LegacyHardwarePort();
            _bluetoothLeProcessorAdapter = bluetoothLeProcessorAdapter;
            _legacyProcessorType = bluetoothLeProcessorAdapter.ProcessorType;
            // ID must be an integer string or int.Parse throws here. For
            // BluetoothLeProcessorAdapter the ID is the serial number, so the serial "12" becomes
            // device address 12 in disconnect events.
            _deviceAddress = int.Parse(bluetoothLeProcessorAdapter.ID);
        }

        public void SetObserver(IHardwareEventObserver observer)
        {
            _legacyHardwarePort.SetObserver(observer);
        }

        public void UnsetObserver()
        {
            _legacyHardwarePort.UnsetObserver();
        }

        /// <summary>
        /// Opens a fresh session and reports the processor as connected. For Button3 processors it
        /// also reports a simulated T coil, since the legacy framework gets no real coil event over
        /// BLE.
        /// </summary>
        public void HighLevelConnect()
        {
            // CreateSocket opens the session before the event is raised. If connecting fails,
            // HighLevelConnect throws and no connected event is sent.
            _legacyHardwarePort.OnProcessorConnected(_legacyProcessorType, CreateSocket());
            if (_legacyProcessorType.IsButton3())
            {
                _legacyHardwarePort.OnProcessorCoilConnected(Dradedor.Core.CommonTypes.ProcessorCoilType.DCoilT,
                    new DCoilTSocketSimulation());
            }
        }

        public void HighLevelDisconnect()
        {
            // Only the event is raised. The current I2C session is neither closed nor disposed
            // here.
            _legacyHardwarePort.OnProcessorDisconnected(_legacyProcessorType, _deviceAddress);
        }

        /// <summary>
        /// The adapter's connection is dropped first (this includes its two-second pause). A new
        /// session is then opened and the processor is reported connected in the given application.
        /// As in HighLevelConnect, a Button3 processor also gets the simulated coil event.
        /// </summary>
        public void RebootOfProcessorInitiated(ProcessorApplication processorApplication)
        {
            _logger.Debug($"RebootOfProcessorInitiated in hardware port, now in {processorApplication} ");

            _bluetoothLeProcessorAdapter.DisposeSession();                              // close the current session
            _legacyHardwarePort.OnProcessorConnected(_legacyProcessorType, CreateSocket(), processorApplication);
            //fake it
            if (_legacyProcessorType.IsButton3())
                _legacyHardwarePort.OnProcessorCoilConnected(Dradedor.Core.CommonTypes.ProcessorCoilType.DCoilT, new DCoilTSocketSimulation());
        }

        /// <summary>
        /// Errors from disposing the old session are ignored, so a broken session cannot stop the
        /// next one from opening. Errors from Create do propagate to the caller.
        /// </summary>
        private void OpenSession()
        {
            // renew the session
            try
            {
                _i2CSession?.Dispose();
                _i2CSession = null; // not needed, just for readability
            }
            catch (Exception)
            {
                //keep
            }
            // Called without a cancellation token, so this connect cannot be cancelled from here.
            _i2CSession = _bluetoothLeProcessorAdapter.Create();
        }

        private LegacyProcessorI2cSocket CreateSocket()
        {
            OpenSession();
            return new LegacyProcessorI2cSocket(_i2CSession);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The disconnect event is sent before the observer is cleared, so the observer still
        /// receives it. Errors in either step are ignored, and later calls return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (!disposing)
            {
                return;
            }
            try
            {
                HighLevelDisconnect();
            }
            catch (Exception)
            {
                //keep
            }

            try
            {
                UnsetObserver();
            }
            catch (Exception)
            {
                //keep
            }
        }
    }

        /// <summary>
    /// This class emulates the IHardwarePort hardware port (in legacy MFL)
    /// </summary>
    class LegacyHardwarePort : IHardwarePort
    {
        /// <summary>
        /// Holds a single observer. Setting a new one replaces the old one.
        /// </summary>
        private IHardwareEventObserver _observer;

        /// <summary>
        /// Sets callback observer for hardware port events
        /// </summary>
        /// <param name="observer">observer object</param>
        public void SetObserver(IHardwareEventObserver observer)
        {
            _observer = observer;
        }

        /// <summary>
        /// Unsets callback observer for hardware port events
        /// </summary>
        public void UnsetObserver()
        {
            _observer = null;
        }

        /// <summary>
        /// The other two overloads delegate here. Each supplies a new no-op ProcessorActivator.
        /// </summary>
        internal void OnProcessorConnected(LegacyProcessorType legacyProcessorType,
            Dradedor.Core.Hardware.Contracts.Connectivity.I2c.II2cSocket i2cSocket,
            Dradedor.Core.Hardware.Contracts.Processors.IProcessorActivator processorActivator,
            ProcessorApplication processorApplication = default(ProcessorApplication))
        {
            _observer?.OnProcessorConnected(
                new Dradedor.Core.Hardware.Contracts.HardwarePortEvents.ProcessorConnectedEventArgs(legacyProcessorType,
                    i2cSocket, processorActivator, processorApplication));
        }

        public void RebootOfProcessorInitiated(ProcessorApplication processorApplication)
        {
            // intentionally made empty, used only in driver layer
        }

        /// <summary>
        /// Called when the processor is connected.
        /// </summary>
        /// <param name="legacyProcessorType">Legacy processor type</param>
        /// <param name="i2cSocket">I2C socket</param>
        /// <param name="processorApplication">Processor application</param>
        internal void OnProcessorConnected(LegacyProcessorType legacyProcessorType,
            Dradedor.Core.Hardware.Contracts.Connectivity.I2c.II2cSocket i2cSocket,
            ProcessorApplication processorApplication)
        {
            // When called from RebootOfProcessorInitiated, this carries the application the
            // processor is now running.
            OnProcessorConnected(legacyProcessorType, i2cSocket, new ProcessorActivator(), processorApplication);
        }

        /// <summary>
        /// Called when the processor is connected in its default application.
        /// </summary>
        /// <param name="legacyProcessorType">Legacy processor type</param>
        /// <param name="i2cSocket">I2C socket</param>
        internal void OnProcessorConnected(LegacyProcessorType legacyProcessorType,
            Dradedor.Core.Hardware.Contracts.Connectivity.I2c.II2cSocket i2cSocket)
        {
            // Used for a normal connect, so the event carries the default ProcessorApplication.
            OnProcessorConnected(legacyProcessorType, i2cSocket, new ProcessorActivator(), default(ProcessorApplication));
        }

        /// <summary>
        /// Called when the processor is disconnected.
        /// </summary>
        /// <param name="legacyProcessorType">Legacy processor type</param>
        /// <param name="deviceAddress">Device address</param>
        internal void OnProcessorDisconnected(LegacyProcessorType legacyProcessorType, int deviceAddress)
        {
            _observer?.OnProcessorDisconnected(
                new Dradedor.Core.Hardware.Contracts.HardwarePortEvents.ProcessorDisconnectedEventArgs(legacyProcessorType,
                    deviceAddress));
        }
        
        /// <summary>
        /// Called when a coil is connected.
        /// </summary>
        /// <param name="coilType">Coil type</param>
        /// <param name="socket">Coil socket</param>
        internal void OnProcessorCoilConnected(Dradedor.Core.CommonTypes.ProcessorCoilType coilType,
            Dradedor.Core.Hardware.Contracts.Connectivity.ICoilSocket socket)
        {
            _observer?.OnProcessorCoilConnected(
                new Dradedor.Core.Hardware.Contracts.HardwarePortEvents.ProcessorCoilConnectedEventArgs(coilType, socket));
        }

        /// <summary>
        /// Called when a coil is disconnected.
        /// </summary>
        internal void OnProcessorCoilDisconnected()
        {
            _observer?.OnProcessorCoilDisconnected(
                new Dradedor.Core.Hardware.Contracts.HardwarePortEvents.ProcessorCoilDisconnectedEventArgs());
        }

    }


    /// <summary>
    /// This class emulates II2cSocket hardware access (in legacy MFL)
    /// </summary>
    class LegacyProcessorI2cSocket : II2cSocket
    {
        private readonly IProcessorI2cSession _processorI2CSession;

        public LegacyProcessorI2cSocket(IProcessorI2cSession processorI2CSession)
        {
            _processorI2CSession = processorI2CSession;
        }

        /// <summary>
        /// Commands are translated in order. A command with a nonzero SleepDuration first adds a
        /// sleep at its address and then its read or write, and any other command type adds only
        /// the sleep. For example, a write with a 5 ms delay becomes Sleep(5) followed by Write.
        /// </summary>
        public IReadOnlyList<I2cCmdResult> Execute(IReadOnlyList<I2cCmdBase> commands, CancellationToken cancellationToken)
        {
            // prepare ALCI I2C commands from MFL commands
            List<I2cCommandBase> i2cCommands = new List<I2cCommandBase>();

            foreach (I2cCmdBase command in commands)
            {
                // The (int) cast drops the fraction, so a 2.7 ms delay becomes a 2 ms sleep.
                if (command.SleepDuration != TimeSpan.Zero)
                {
                    i2cCommands.Add(new I2cCommandSleep()
                    {
                        Address = (byte)command.DeviceAddress,
                        MillisecondsTimeout = (int)command.SleepDuration.TotalMilliseconds
                    });
                }

                if (command is I2cCmdRead cmdRead)
                {
                    i2cCommands.Add(new I2cCommandRead()
                    {
                        Address = (byte)cmdRead.DeviceAddress,
                        Count = cmdRead.ByteCount
                    });
                }
                else if (command is I2cCmdWrite cmdWrite)
                {
                    i2cCommands.Add(new I2cCommandWrite()
                    {
                        Address = (byte)cmdWrite.DeviceAddress,
                        Data = cmdWrite.Data,
                        StopCondition = cmdWrite.StopCondition
                    });
                }
            }

            // The whole batch goes to the session in a single call. Success and received data are
            // then read back from these same command objects.
            _processorI2CSession.ExecuteProcessorI2C(i2cCommands, cancellationToken);

            List<I2cCmdResult> results = new List<I2cCmdResult>();
            foreach (I2cCommandBase alciI2cCommandBase in i2cCommands)
            {
                // The first failed command, sleeps included, ends the call: it throws the
                // command's own InnerException if there is one, otherwise a generic error. No
                // partial results are returned.
                if (!alciI2cCommandBase.SuccessfullyExecuted)
                {
                    if (alciI2cCommandBase.InnerException != null)
                    {
                        throw alciI2cCommandBase.InnerException;
                    }
                    throw new InvalidOperationException("Error executing I2C command!");
                }

                // Only reads and writes add results. For the input [write with a 5 ms delay, read
                // 2 bytes], the output is [empty result, the 2 received bytes]; the sleep adds
                // nothing.
                if (alciI2cCommandBase is I2cCommandRead i2cCommandRead)
                {
                    results.Add(new I2cCmdResult(i2cCommandRead.ReceivedData));
                }
                else if (alciI2cCommandBase is I2cCommandWrite)
                {
                    results.Add(new I2cCmdResult());
                }
            }
            return results;

        }
}

    /// <summary>
    /// This class represents a processor activator
    /// </summary>
    class ProcessorActivator : IProcessorActivator
    {
        /// <summary>
        /// Both members do nothing, so a legacy caller that activates or deactivates through this
        /// object changes nothing on the processor.
        /// </summary>
        public void ActivateFromWorkingBank()
        {
            // no implementation needed
        }

        public void Deactivate()
        {
            // no implementation needed
        }
    }
}
