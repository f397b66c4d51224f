/*
 * Holds one shared error mapper for the device detail screen, built only from the common Bluetooth
 * LE mapper.
 */
using Finetuner.Utils;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail
{
    public static class MedicalDevicesExceptionErrorMapper
    {
        public static ExceptionErrorMapper Instance { get; } = ExceptionErrorMapperBuilder.New(CommonExceptionErrorMappers.BluetoothLeMapper)
            .Build();
    }
}
