using System;
using System.Globalization;
using Finetuner.Resource;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// Gives the translated name of a processor side.
    /// </summary>
    public class SideToResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any other side gives an empty string, so the label shows nothing.
            switch (value)
            {
                case Side.Left:
                    return AppResource.General_Side_Left_txt;
                case Side.Right:
                    return AppResource.General_Side_Right_txt;
                default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
