/*
 * Communication adapter states: four connection phases, then four power on and off phases.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Services
{
    public enum AdapterState
    {
        Connecting,
        Connected,
        Disconnecting,
        Disconnected,
        TurningOn,
        On,
        TurningOff,
        Off
    }
}
