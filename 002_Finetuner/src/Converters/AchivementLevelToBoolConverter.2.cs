/*
 * Turns an achievement level into a bool for bindings: true for every level except LOCKED.
 */
using System;
using System.Globalization;
using Finetuner.ViewModels.Statistics.BioChallenge;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    public class AchivementLevelToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is an unboxing cast, so a null or a value of another type throws instead of
            // falling back.
            var achivementLevel = (AchievementViewModel.AchievementLevel)value;

            return achivementLevel != AchievementViewModel.AchievementLevel.LOCKED;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
