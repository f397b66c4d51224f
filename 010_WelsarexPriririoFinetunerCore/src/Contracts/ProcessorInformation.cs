/*
 * Immutable record of a processor's type, serial number and Bluetooth LE identifier as a Uuid from
 * the BLE library, all set once in the constructor and exposed read-only.
 */
using System;
using Arendi.BleLibrary;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using JetBrains.Annotations;

namespace Welsarex.Priririo.Finetuner.Core.Contracts
{
    [PublicAPI]
    public class ProcessorInformation
    {
        private readonly ProcessorType _type;
        private readonly string _serialNumber;
        private readonly Uuid _bluetoothUuid;

        public ProcessorType Type => _type;
        public string SerialNumber => _serialNumber;
        public Uuid BluetoothUuid => _bluetoothUuid;

        /// <summary>
        /// Arguments are stored as given, with no null or format checks.
        /// </summary>
        public ProcessorInformation(ProcessorType type, string serialNumber, Uuid bluetoothUuid)
        {
            _type = type;
            _serialNumber = serialNumber;
            _bluetoothUuid = bluetoothUuid;
        }
    }
}
