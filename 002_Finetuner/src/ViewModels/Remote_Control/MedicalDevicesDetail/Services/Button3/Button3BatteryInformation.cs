/*
 * Immutable value holding one Button3 battery reading: the charge percentage, the estimated
 * remaining run time and whether the device is charging, all fixed at construction.
 */
using System;
using Finetuner.Resource;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3
{
    public class Button3BatteryInformation
    {
        public int BatteryPercentage { get; }
        public TimeSpan RemainingTime { get; }
        public bool IsCharging { get; }

        public Button3BatteryInformation(int batteryPercentage, TimeSpan remainingTime, bool isCharging)
        {
            BatteryPercentage = batteryPercentage;
            RemainingTime = remainingTime;
            IsCharging = isCharging;
        }
    }
}
