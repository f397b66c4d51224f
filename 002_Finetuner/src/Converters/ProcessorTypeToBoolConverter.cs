using System;
using System.Globalization;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;
using Xamarin.Forms;

namespace Finetuner.Converters
{
    /// <summary>
    /// True for processors (the owner line is shown for processors only).
    /// </summary>
    public class ProcessorTypeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is MedicalDeviceType type && type == MedicalDeviceType.Processor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
