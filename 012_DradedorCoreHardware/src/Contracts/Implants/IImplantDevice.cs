/*
 * An implant as the hardware layer sees it: an optional numeric id, product serial number, type
 * and maximum telemetry signal range. It also receives implant info read callbacks.
 */
namespace Dradedor.Core.Hardware.Contracts.Implants
{
    using CommonTypes;
    using Dradedor.Core.Pift;
    using Dradedor.Core.Pift.Contracts.Callbacks;

    public interface IImplantDevice : IImplant, IReadImplantInfoCallback
    {
        ushort? Id { get; }

        string ProductSerialNumber { get; }

        ImplantType Type { get; }

        TelemetrySignalRange MaximumTelemetrySignalRange { get; }
    }
}
