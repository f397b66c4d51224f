/*
 * Bundles a created connection with its endpoint and a deferred open step that the holder invokes
 * with a cancellation token.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;

    public class ConnectionDescriptor
    {
        public IEndpoint Endpoint { get; set; }
        public IConnection Connection { get; set; }
        public Func<CancellationToken, Task> OpenConnectionTask { get; set; }
    }
}
