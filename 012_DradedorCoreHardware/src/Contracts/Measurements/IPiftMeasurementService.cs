/*
 * Receives PIFT measurement pipe, general and implant voltage callbacks. Initialize binds it to a
 * port, an implant and the measurement settings to use.
 */
namespace Dradedor.Core.Hardware.Contracts.Measurements
{
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;
    using Dradedor.Core.Hardware.Contracts.Implants;
    using Dradedor.Core.Pift.Contracts.Callbacks;

    public interface IPiftMeasurementService : IPiftMeasurementPipeCallback, IPiftCallback, IImplantVoltageMeasurementCallback
    {
        void Initialize(IHardwarePort hardwarePort, IImplantDevice implant, PiftMeasurementSettings settings);
    }
}
