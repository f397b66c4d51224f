/*
 * Identifies a coil device by value: its kind is always Coil and it carries the coil type. Two
 * descriptors are equal and hash alike when both parts match, so they can act as dictionary or set
 * keys.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Coils
{
    public class CoilDeviceDescriptor : IDeviceDescriptor
    {

        public CoilDeviceDescriptor(CoilType coilType)
        {
            Type = DeviceType.Coil;
            CoilType = coilType;
        }
       
        public DeviceType Type { get;  }
        public CoilType CoilType { get; }

        public override bool Equals(object obj)
        {
            CoilDeviceDescriptor deviceDescriptor = obj as CoilDeviceDescriptor;
            // Null, and any object that is not a CoilDeviceDescriptor such as another descriptor
            // kind, compares unequal.
            if (deviceDescriptor == null)
                return false;

            return deviceDescriptor.CoilType.Equals(CoilType) && deviceDescriptor.Type == Type;
        }

        public override int GetHashCode()
        {
            var hashCode = -610942583;
            hashCode = hashCode * -2025621529 + Type.GetHashCode();
            hashCode = hashCode * -2025621529 + CoilType.GetHashCode();
            return hashCode;
        }
    }
}
