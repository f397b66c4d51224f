/*
 * Base class for external accessory devices. Subclasses supply the name, serial number, protocols
 * and connection state. The endpoint's display name and unique address come straight from the name
 * and serial number. Two devices are equal when their runtime type, name and serial number all
 * match, and the hash is built from the same two strings.
 */
using Welsarex.Priririo.Finetuner.Core.Communication.Common;

namespace Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory
{
    public abstract class BaseExternalAccessoryDevice : IExternalAccessoryDevice, IEndpoint
    {
        public abstract string Name { get; }
        public abstract string SerialNumber { get; }
        public abstract string[] SupportedProtocols { get; }
        public abstract bool Connected { get; }

        public string DisplayName => Name;
        public string UniqueAddress => SerialNumber;

        public override string ToString()
        {
            return $"Name: {DisplayName}, Serial number: {UniqueAddress}";
        }

        /// <summary>
        /// Runtime types must match exactly, so two different subclasses with the same name and
        /// serial number are never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null ||
                GetType() != obj.GetType())
            {
                return false;
            }
            else
            {
                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                BaseExternalAccessoryDevice externalAccessoryDevice = (BaseExternalAccessoryDevice)obj;
                if (Name == externalAccessoryDevice.Name)
                {
                    return SerialNumber == externalAccessoryDevice.SerialNumber;
                }

                return false;
            }
        }

        /// <summary>
        /// Name and SerialNumber must be non-null here or GetHashCode throws. Unchecked lets the
        /// multiply-add wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 23;
                hash = (hash * 18) + Name.GetHashCode();
                return (hash * 18) + SerialNumber.GetHashCode();
            }
        }
    }
}
