/*
 * Disposable communication service that lists the endpoint types it can talk to in
 * SupportedEndpointTypes.
 */
using Welsarex.Core;
using System;
using System.Collections.Generic;

namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    public interface ICommunicationInterface : IService, IDisposable
    {
        IEnumerable<Type> SupportedEndpointTypes { get; }
    }
}
