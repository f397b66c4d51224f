/*
 * Lists connected external accessories asynchronously and raises DeviceEventOccured on connect or
 * disconnect. The returned devices carry the name, serial number and protocols that
 * IExternalAccessoryConnection.OpenAsync takes.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory
{
    public interface IExternalAccessoryDeviceManager : IService, IEndpointsManager
    {
        Task<IEnumerable<IExternalAccessoryDevice>> GetConnectedExternalAccessoriesAsync(CancellationToken cancellationToken = default(CancellationToken));

        event EventHandler<ExternalAccessoryDeviceEventArgs> DeviceEventOccured;
    }
}
