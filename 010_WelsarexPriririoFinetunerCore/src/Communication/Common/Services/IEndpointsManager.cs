/*
 * Service that asynchronously lists the endpoints currently available; the Bluetooth and external
 * accessory managers extend it with their own typed listings.
 */
using Welsarex.Core;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Services
{
    public interface IEndpointsManager : IService
    {
        Task<IEnumerable<IEndpoint>> GetAvailableEndpointsAsync(CancellationToken cancellationToken = default(CancellationToken));
    }
}
