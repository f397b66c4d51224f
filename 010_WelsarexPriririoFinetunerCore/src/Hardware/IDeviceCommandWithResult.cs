/*
 * Device command that also exposes a covariant typed Result.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public interface IDeviceCommandWithResult<out TResult> : IDeviceCommand
    {
        TResult Result { get; }
    }
}
