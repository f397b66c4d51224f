/*
 * Objects that refresh automatically at a settable integer interval.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public interface IAutoRefresh
    {
        int AutoRefreshInterval { get; set; }
    }
}
