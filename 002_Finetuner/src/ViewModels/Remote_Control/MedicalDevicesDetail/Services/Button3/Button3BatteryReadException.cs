/*
 * Wraps any failure of a Button3 battery read; the view model catches this type to offer a reload.
 */
using System;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3
{
    public class Button3BatteryReadException : Exception
    {
        public Button3BatteryReadException(Exception innerException)
            : base("Button3 battery could not be read.", innerException)
        {
        }
    }
}
