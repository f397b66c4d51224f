/*
 * Asynchronous device command that takes an optional untyped parameter and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Hardware
{
    public interface IDeviceCommand
    {
        Task ExecuteAsync(object parameter = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
