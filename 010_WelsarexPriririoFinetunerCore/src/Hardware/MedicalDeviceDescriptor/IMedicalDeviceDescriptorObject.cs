namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    /// <summary>
    /// Defines the interface for an object that supports MedicalDeviceDescriptor.
    /// </summary>
    public interface IMedicalDeviceDescriptorObject
    {
        /// <summary>
        /// Builds a descriptor from this object.
        /// </summary>
        MedicalDeviceDescriptor Get();

        /// <summary>
        /// Sets this object's state from the given descriptor.
        /// </summary>
        void SetFrom(MedicalDeviceDescriptor descriptor);
    }
}
