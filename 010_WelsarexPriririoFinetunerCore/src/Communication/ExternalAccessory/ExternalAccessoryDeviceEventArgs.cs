/*
 * Carries an external accessory device and the kind of event that affected it. Both are set once
 * at construction and read through get-only properties, and the device is not checked for null.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory
{
    using System;

    public class ExternalAccessoryDeviceEventArgs : EventArgs
    {
        private readonly IExternalAccessoryDevice _device;
        private readonly ExternalAccessoryDeviceEventType _eventType;

        public IExternalAccessoryDevice Device { get { return this._device; } }
        public ExternalAccessoryDeviceEventType EventType { get { return this._eventType; } }

       public ExternalAccessoryDeviceEventArgs(IExternalAccessoryDevice device, ExternalAccessoryDeviceEventType eventType)
        {
            this._device = device;
            this._eventType = eventType;
        }
    }
}
