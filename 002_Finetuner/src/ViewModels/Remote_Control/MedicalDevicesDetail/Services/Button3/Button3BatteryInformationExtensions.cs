/*
 * Formats a battery reading as display text, either a localized sentence with percentage and
 * remaining time or a bare percentage.
 */
using Finetuner.Resource;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3
{
    public static class Button3BatteryInformationExtensions
    {
        public static string ToTranslatedString(this Button3BatteryInformation button3BatteryInformation)
        {
            // Hours come from TotalHours truncated, so they can exceed 24, and minutes are
            // zero-padded: 26 h 5 min gives "26" and "05", joined as "26:05".
            var hours = $"{(int)button3BatteryInformation.RemainingTime.TotalHours}";
            var minutes = $"{button3BatteryInformation.RemainingTime.Minutes:00}";

            var timings = string.Format(AppResource.General_Hours_txt, hours + ":" + minutes);

            return string.Format(
                AppResource.RemoteControl_CurrentDevice_TimeLeft_txt,
                $"{button3BatteryInformation.BatteryPercentage}",
                timings ?? "");
        }
        
        public static string ToPercentage(this Button3BatteryInformation button3BatteryInformation)
            => $"{button3BatteryInformation.BatteryPercentage}%";
    }
}
