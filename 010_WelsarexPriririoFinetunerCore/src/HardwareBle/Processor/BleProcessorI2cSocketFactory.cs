using System;
using Arendi.BleLibrary;
using Dradedor.Core.Hardware.Ports;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.Processor
{
    /// <summary>
    /// Creates the I2C link of an <see cref="AgcsProtocolWithEntryLog"/> to a BLE processor: a
    /// secure Wi2c session over a fresh peripheral connection. Disposing the link closes both.
    /// </summary>
    internal class BleProcessorI2cSocketFactory : Service, IFactory
    {
        private readonly IService _services;

        public BleProcessorI2cSocketFactory(IService services)
        {
            _services = services;
        }

        public bool IsSupported(object parameters) =>
            parameters is AgcsProtocolWithEntryLog protocol && protocol.BluetoothUuid is Uuid;

        public object Create(object parameters)
        {
            var protocol = (AgcsProtocolWithEntryLog)parameters;
            var adapter = new BluetoothLeProcessorAdapter(_services, protocol.TechnologyId.ProcessorType,
                protocol.SerialNumber, (Uuid)protocol.BluetoothUuid);
            try
            {
                return new BleI2cSocket(adapter, adapter.Create());
            }
            catch (Exception)
            {
                adapter.Dispose();
                throw;
            }
        }

        private sealed class BleI2cSocket : LegacyProcessorI2cSocket, IDisposable
        {
            private readonly BluetoothLeProcessorAdapter _adapter;
            private readonly IProcessorI2cSession _session;

            public BleI2cSocket(BluetoothLeProcessorAdapter adapter, IProcessorI2cSession session)
                : base(session)
            {
                _adapter = adapter;
                _session = session;
            }

            public void Dispose()
            {
                _session.Dispose();
                _adapter.Dispose();
            }
        }
    }
}
