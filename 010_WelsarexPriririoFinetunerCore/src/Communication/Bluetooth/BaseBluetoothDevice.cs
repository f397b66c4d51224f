/*
 * An abstract base for Bluetooth devices that exposes Name and Address through the generic
 * endpoint properties. Two devices count as equal when their addresses match. Subclasses supply
 * the name, address and bond state. Hashing calls Address.GetHashCode, so Address must not be null
 * when a device is hashed.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth
{
    using Welsarex.Priririo.Finetuner.Core.Communication.Common;

    public abstract class BaseBluetoothDevice
        : IBluetoothDevice
    {
        #region Identification Properties

        public abstract string Name { get; }
        public abstract string Address { get; }

        #endregion

        public abstract BondState BondState { get; }

        #region IEndpoint Members

        public string DisplayName { get { return this.Name; } }
        public string UniqueAddress { get { return this.Address; } }

        #endregion

        public override string ToString()
        {
            return "BaseBluetoothDevice: DisplayName=" + DisplayName + ", UniqueId=" + UniqueAddress;
        }
        public override bool Equals(object obj)
        {
            var dev = obj as BaseBluetoothDevice;
            if (dev == null)
            {
                return false;
            }
            // Only the address is compared, with case-sensitive ordinal string equality, so
            // devices with different Name or BondState values are still equal.
            return this.Address == dev.Address;
        }
        public override int GetHashCode()
        {
            return this.Address.GetHashCode();
        }
    }
}
