/*
 * PIFT measurement callback receiver that is seeded with an existing lightweight result through
 * Initialize.
 */
namespace Dradedor.Core.Hardware.Contracts.Measurements
{
    using Dradedor.Core.Pift.Contracts.Callbacks;

    public interface IPiftBufferedMeasurementService : IPiftMeasurementPipeCallback, IPiftCallback, IImplantVoltageMeasurementCallback
    {
        void Initialize(PiftLightweightResult result);
    }
}
