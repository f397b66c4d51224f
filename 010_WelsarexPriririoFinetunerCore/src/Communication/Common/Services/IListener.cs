/*
 * Disposable listener service whose listening is stopped asynchronously by StopListeningAsnyc.
 */
using Welsarex.Core;
using System;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Services
{
    public interface IListener : IService, IDisposable
    {
        Task StopListeningAsnyc();
    }
}
