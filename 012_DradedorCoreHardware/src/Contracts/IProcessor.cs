/*
 * Public contract for a processor that can be activated, deactivated and given new firmware.
 */
namespace Dradedor.Core.Hardware.Contracts
{
    public interface IProcessor
    {
        void Activate();

        void Deactivate();

        void UpdateFirmware(IFirmware firmware);
    }
}
