/*
 * Named battery levels: Empty 0, Low 15, Good 100, and NotSet at -1 below them.
 */
namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    public enum ProcessorBatteryLevel : int
    {
        NotSet = -1,
        Empty = 0,
        Low = 15,
        Good = 100
    }
}
