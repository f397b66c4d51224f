/*
 * Carries a Bluetooth device and the kind of event that happened to it, both set once at
 * construction.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    using System;

    public class BluetoothDeviceEventArgs : EventArgs
    {
        private readonly IBluetoothDevice _device;
        private readonly BluetoothDeviceEventType _eventType;

        public IBluetoothDevice Device { get { return this._device; } }
        public BluetoothDeviceEventType EventType { get { return this._eventType; } }

        /// <summary>
        /// Neither argument is checked, so a null device is stored as given.
        /// </summary>
        public BluetoothDeviceEventArgs(IBluetoothDevice device, BluetoothDeviceEventType eventType)
        {
            this._device = device;
            this._eventType = eventType;
        }
    }
}
