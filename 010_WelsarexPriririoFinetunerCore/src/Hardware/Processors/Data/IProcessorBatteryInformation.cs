/*
 * Battery information held as a single boolean BatteryLevel flag.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    public interface IProcessorBatteryInformation
    {
        bool BatteryLevel { get; set; }
    }
}
