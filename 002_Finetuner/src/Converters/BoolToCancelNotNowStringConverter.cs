/*
 * Chooses the dismiss button caption: the cancel text when the bound bool is true, and the not-now
 * text for false or any non-bool value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Finetuner.Resource;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    [ExcludeFromCodeCoverage]
    public class BoolToCancelNotNowStringConverter : IValueConverter
    {
        public object Convert (object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is read as a flag that says the location permission is missing.
            if (value is bool locationPermissionMissing)
            {
                if (locationPermissionMissing) return AppResource.General_Cancel_btn;
            }

            return AppResource.Feedback_NotNow_btn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
