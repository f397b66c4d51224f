/*
 * Converts a LevelOfAchivement to a bool for bindings. Any level other than None gives true. None,
 * null or a value of another type gives false, and ConvertBack throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Finetuner.Models.Goal;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    public class AchivementLevelToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is LevelOfAchivement achivementLevel))
                return false;

            return achivementLevel != LevelOfAchivement.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
