// Stand-in for the Arendi BLE library, namespace Extention: the enhanced-peripheral base that a
// firmware update runs on. Real work: connect, set up, hand the update to its provider, tear down.
using System;
using System.Threading;
using Arendi.BleLibrary.Remote;
using Arendi.DotNETLibrary.Log;

namespace Arendi.BleLibrary.Extention
{
    /// <summary>Link state of a peripheral or an enhanced peripheral.</summary>
    public enum PeripheralState
    {
        Inactive,
        Connected
    }

    /// <summary>How the peripheral is reached: Direct by its Uuid, or ProximityBonded (bonded, near by RssiInterval).</summary>
    public enum PeripheralMode
    {
        Direct,
        ProximityBonded
    }

    public interface IEnhancedPeripheral
    {
        IPeripheral Peripheral { get; }
    }

    public interface IUpdateProvider
    {
        void Update(IEnhancedPeripheral peripheral, object source, object options, CancellationToken cancellationToken);
    }

    /// <summary>An update to run: who runs it, on what data, with which options.</summary>
    public class UpdateSetup
    {
        public UpdateSetup(IUpdateProvider provider, object source, object options)
        {
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
            Source = source;
            Options = options;
        }

        public IUpdateProvider Provider { get; }
        public object Source { get; }
        public object Options { get; }
    }

    public class EnhancedPeripheral : IEnhancedPeripheral
    {
        private const int EstablishTimeout = 10000;

        public EnhancedPeripheral(Uuid uuid) : this(CentralFactory.GetCentral().CreatePeripheralByUuid(uuid))
        {
        }

        public EnhancedPeripheral(IPeripheral peripheral)
        {
            Peripheral = peripheral ?? throw new ArgumentNullException(nameof(peripheral));
            Log = LogManager.GetLogger(GetType().Name);
        }

        public IPeripheral Peripheral { get; }
        public Uuid Uuid => Peripheral.Uuid;
        public ILog Log { get; }
        public PeripheralState State { get; private set; }

        /// <summary>Kept for the radio; this stand-in connects by Uuid whatever the mode.</summary>
        public PeripheralMode Mode { get; set; }

        /// <summary>Signal strength (dBm) a ProximityBonded peripheral must reach.</summary>
        public int RssiInterval { get; set; }

        /// <summary>
        /// Connects when not connected, discovers the services and runs Initialize; an update setup it returns
        /// runs at once. On failure the link is torn down and the error rethrown.
        /// </summary>
        public void Establish(CancellationToken cancellationToken = default)
        {
            try
            {
                if (!Peripheral.IsConnected)
                    Peripheral.Connect(EstablishTimeout, cancellationToken);
                Peripheral.DiscoverServices(EstablishTimeout, cancellationToken);
                State = PeripheralState.Connected;
                var setup = Initialize(cancellationToken);
                if (setup != null)
                    Update(setup, cancellationToken);
            }
            catch (Exception e)
            {
                Log.Warn("Establishing " + Uuid + " failed", e);
                Teardown();
                throw;
            }
        }

        public void Update(UpdateSetup setup, CancellationToken cancellationToken = default)
        {
            setup.Provider.Update(this, setup.Source, setup.Options, cancellationToken);
        }

        public void Teardown()
        {
            try
            {
                if (Peripheral.IsConnected)
                    Peripheral.Disconnect();
            }
            finally
            {
                State = PeripheralState.Inactive;
            }
        }

        /// <summary>Runs once the link is up; may return an update to run at once.</summary>
        protected virtual UpdateSetup Initialize(CancellationToken cancellationToken = default) => null;
    }
}
