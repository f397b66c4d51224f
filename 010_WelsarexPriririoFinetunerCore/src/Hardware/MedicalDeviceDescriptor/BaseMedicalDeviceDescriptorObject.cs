using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    /// <summary>
    /// A base class for classes that store parameters that should be in <see cref="MedicalDeviceDescriptor"/>.
    /// </summary>
    public abstract class BaseMedicalDeviceDescriptorObject : IMedicalDeviceDescriptorObject
    {
        /// <summary>
        /// A code of a device represented by this object.
        /// </summary>
        protected abstract DeviceCode DeviceCode { get; }

        protected BaseMedicalDeviceDescriptorObject()
        {
        }

        protected BaseMedicalDeviceDescriptorObject(MedicalDeviceDescriptor descriptor)
        {
            // Runs before derived constructors, so GetProperties must not rely on fields set in a
            // derived constructor.
            SetFrom(descriptor);
        }

        /// <summary>
        /// Creates a <see cref="MedicalDeviceDescriptor"/> from the properties stored in this object.
        /// </summary>
        public MedicalDeviceDescriptor Get()
        {
            // The descriptor is stamped with this type's own DeviceCode, which SetFrom later
            // requires to match.
            var res = new MedicalDeviceDescriptor(DeviceCode);
            AddProperties(res);
            return res;
        }

        /// <summary>
        /// Sets parameters of this instance from the properties given in the <see cref="MedicalDeviceDescriptor"/>.
        /// </summary>
        public void SetFrom(MedicalDeviceDescriptor descriptor)
        {
            if (descriptor == null) throw new ArgumentNullException(nameof(descriptor));
            // A descriptor for another device is rejected before any property is read, so this
            // object stays unchanged.
            if (descriptor.DeviceCode != DeviceCode) throw new ArgumentOutOfRangeException($"{nameof(descriptor)}: {descriptor.DeviceCode}. Only {DeviceCode} is valid");

            GetProperties(descriptor);
        }
        
        /// <summary>
        /// Writes this object's values into the descriptor; must stay the inverse of GetProperties
        /// for Get and SetFrom to round-trip.
        /// </summary>
        protected abstract void AddProperties(MedicalDeviceDescriptor descriptor);
        protected abstract void GetProperties(MedicalDeviceDescriptor descriptor);
    }
}
