/*
 * Internal controller that adds session access: it tells whether a hardware session can be created
 * for a port and returns that session.
 */
namespace Dradedor.Core.Hardware.HardwareAccess
{
    using Dradedor.Core.Hardware.Contracts.HardwareAccess;

    internal interface IHardwareAccessInternalController : IHardwareAccessController
    {
        HardwareSession GetHardwareSession(IHardwarePort hardwarePort);

        bool CanCreateHardwareSession(IHardwarePort hardwarePort);
    }
}
