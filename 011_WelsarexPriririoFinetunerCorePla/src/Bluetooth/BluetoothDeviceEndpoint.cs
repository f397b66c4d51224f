/*
 * Wraps a native Android BluetoothDevice as the app's device type. Name, address and bond state
 * are read from the native object on every access, so they follow changes to the device.
 */
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Common;

using BluetoothDevice = Android.Bluetooth.BluetoothDevice;
using BluetoothDeviceType = Android.Bluetooth.BluetoothDeviceType;

namespace Welsarex.Priririo.Finetuner.Core.Platforms.Android.Communication.Bluetooth
{
    using NativeBondState = global::Android.Bluetooth.Bond;

    public class BluetoothDeviceEndpoint : BaseBluetoothDevice
    {
        public override string Name
        {
            // An unnamed device reports its address as its name; since Address never returns null,
            // Name never does either.
            get { return NativeBluetoothDevice.Name ?? Address; }
        }

        public override string Address
        {
            get { return NativeBluetoothDevice.Address ?? string.Empty; }
        }

        public override BondState BondState
        {
            get
            {
                // Each native bond state has a matching app value with the same name.
                switch (NativeBluetoothDevice.BondState)
                {
                    case NativeBondState.Bonded:
                        return BondState.Bonded;

                    case NativeBondState.Bonding:
                        return BondState.Bonding;

                    case NativeBondState.None:
                        return BondState.None;
                }

                // Any native value outside the three cases above maps to None.
                return BondState.None;
            }
        }

        public BluetoothDevice NativeBluetoothDevice { get; }

        public BluetoothDeviceEndpoint(BluetoothDevice device)
        {
            NativeBluetoothDevice = device;
        }
    }
}
