/*
 * Two-level battery health reading: either Low or High.
 */
namespace Dradedor.Core.Hardware.Contracts.Processors.Status
{
    public enum BatteryHealthIndication
    {
        Low,

        High
    }
}
