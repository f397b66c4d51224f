/*
 * Typed wrapper over CreateCommand(Type); the cast throws InvalidCastException if the creator
 * returns some other type.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public static class DeviceCommandCreatorExtensions
    {
        public static T CreateCommand<T>(this IDeviceCommandCreator deviceCommandCreator) where T : IDeviceCommand
        {
            return (T)deviceCommandCreator.CreateCommand(typeof(T));
        }
    }
}
