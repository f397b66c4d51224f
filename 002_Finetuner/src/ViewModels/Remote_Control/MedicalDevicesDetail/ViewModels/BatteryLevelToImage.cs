/*
 * Builds the image name from the prefix and a multiple of ten.
 */
namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels
{
    /// <summary>
    /// Given a battery level percentage, it returns the most appropiate image
    /// to use.
    /// </summary>
    public static class BatteryLevelToImage
    {
        private const int divisionSize = 10;
        private const string prefix = "Battery";
        private const string defaultValue = "BatteryNoInfo";

        public static string ToImage(int batteryPercentage)
        {
            // Anything outside 0 to 100 gives BatteryNoInfo.
            if (batteryPercentage < 0 || batteryPercentage > 100) return defaultValue;

            var divisions = batteryPercentage / divisionSize;
            var remainder = batteryPercentage % divisionSize;

            // Values from 1 to 9 round up to Battery10, and 0 gives Battery0. From 10 upward the
            // level rounds down, so 47 gives Battery40 and 100 gives Battery100.
            if (divisions == 0)
            {
                if (remainder == 0)
                {
                    return $"{prefix}{divisions * divisionSize}";
                }
                else
                {
                    return $"{prefix}{(divisions + 1) * divisionSize}";
                }
            }

            return $"{prefix}{divisions * divisionSize}";
        }
    }
}
