/*
 * Runs processor checks on a port. A microphone check is started with an observer and stopped
 * later, and battery information is read with cancellation.
 */
namespace Dradedor.Core.Hardware.Contracts.Services
{
    using System.Threading;
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;
    using Dradedor.Core.Hardware.Contracts.Processors.Status;

    public interface IProcessorSystemCheckService
    {
        void StartMicrophoneCheck(IHardwarePort hardwarePort, IMicrophoneCheckObserver observer);

        void StopMicrophoneCheck(IHardwarePort hardwarePort);

        BatteryInformation ReadBatteryInformation(IHardwarePort hardwarePort, CancellationToken cancellationToken);
    }
}
