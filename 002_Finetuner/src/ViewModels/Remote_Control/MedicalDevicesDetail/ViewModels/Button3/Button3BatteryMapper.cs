/*
 * Maps a raw battery percentage onto display buckets. Map rounds up to a multiple of ten, and both
 * the color and the image lookups go through it first, so they always agree on the bucket.
 */
using Xamarin.Forms;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Button3
{
    public static class Button3BatteryLevelToColor
    {
        public static readonly Color EmptyBatteryColor = Color.FromHex("#F7403A");
        public static readonly Color LowBatteryColor = Color.FromHex("#F5A623");
        public static readonly Color DefaultBatteryColor = Color.FromHex("#9B9B9B");

        public static readonly int ThresholdGoodBattery = 30;
        public static readonly int ThresholdLowBattery = 20;

        /// <summary>
        /// The thresholds test the bucketed value. Raw 21 and above maps to 30 or more and gets the
        /// default color, raw 11 to 20 maps to 20 and gets the low color, and raw 10 or below maps
        /// to 10 or 0 and gets the empty color.
        /// </summary>
        public static Color ToColor(int batteryPercentage)
        {
            int mappedBatteryPercentage = Button3BatteryMapper.Map(batteryPercentage);

            if (mappedBatteryPercentage < ThresholdGoodBattery)
                if (mappedBatteryPercentage >= ThresholdLowBattery)
                    return LowBatteryColor;

                else
                    return EmptyBatteryColor;

            else
                return DefaultBatteryColor;
        }
    }

    internal static class Button3BatteryMapper
    {
        /// <summary>
        /// Exact multiples of ten stay as they are (90 gives 90, 91 gives 100). Anything above 100
        /// gives 100, and 2 or less, negatives included, gives 0.
        /// </summary>
        public static int Map(int batteryPercentage)
        {
            if (batteryPercentage > 90)
                return 100;

            if (batteryPercentage > 80)
                return 90;

            if (batteryPercentage > 70)
                return 80;

            if (batteryPercentage > 60)
                return 70;

            if (batteryPercentage > 50)
                return 60;

            if (batteryPercentage > 40)
                return 50;

            if (batteryPercentage > 30)
                return 40;

            if (batteryPercentage > 20)
                return 30;

            if (batteryPercentage > 10)
                return 20;

            if (batteryPercentage > 2)
                return 10;

            return 0;
        }
    }

    public static class Button3BatteryToImage
    {
        const string prefix = "Battery";

        /// <summary>
        /// For example, 47 maps to 50 and yields the name "Battery50".
        /// </summary>
        public static string ToImage(int batteryPercentage)
            => $"{prefix}{Button3BatteryMapper.Map(batteryPercentage)}";
    }
}
