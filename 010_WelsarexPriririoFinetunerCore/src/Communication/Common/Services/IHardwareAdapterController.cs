/*
 * Controls a hardware adapter's power. AdapterEnabled reports the current state,
 * Enable/DisableAdapter report success asynchronously, and AdapterStateChanged reports
 * transitions.
 */
using Welsarex.Core;
using System;
using System.Threading.Tasks;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Common.Services
{
    public interface IHardwareAdapterController : IService
    {
        event EventHandler<AdapterStateEventArgs> AdapterStateChanged;

        bool AdapterEnabled { get; }

        Task<bool> EnableAdapter();

        Task<bool> DisableAdapter();
    }
}
