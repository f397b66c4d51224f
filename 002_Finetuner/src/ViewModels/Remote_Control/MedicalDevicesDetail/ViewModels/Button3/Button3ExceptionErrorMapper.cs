/*
 * Builds the Button3 error mapper on top of the general medical-device mapper, adding a handler
 * that turns Button3BatteryReadException into the general error title and the device-not-reachable
 * message.
 */
using Finetuner.Resource;
using Finetuner.Utils;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Button3
{
    public static class Button3ExceptionErrorMapper
    {
        public static ExceptionErrorMapper Instance = ExceptionErrorMapperBuilder.New(MedicalDeviceExceptionErrorMapper.Instance)
            .AddExceptionHandler<Button3BatteryReadException>(
                AppResource.General_Error_error,
                AppResource.General_DeviceNotReachable_error)
            .Build();
    }
}
