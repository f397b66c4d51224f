using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.HardwareAccess
{
    /// <summary>
    /// Describes a processor or implant, detailing its type.
    /// </summary>
    public interface IDeviceDescriptor
    {
        /// <summary>
        /// Gets the processor type.
        /// </summary>
        DeviceType Type { get; }
    }
}
