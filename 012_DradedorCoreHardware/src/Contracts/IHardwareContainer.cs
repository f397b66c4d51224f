using Dradedor.Core.CommonTypes;

namespace Dradedor.Core.Hardware.Contracts
{
    /// <summary>
    /// Internal contract for a container tied to one ear side, which adds, removes and looks up
    /// hardware by generic type.
    /// </summary>
    internal interface IHardwareContainer
    {
        EarSide Side { get; }

        T GetHardware<T>();

        void AddHardware<T>(T hardware);

        void RemoveHardware<T>(T hardware);
    }
}
