/*
 * Specializes the generic connection creator for external-accessory connections, with the protocol
 * string and timeout fixed at construction.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Welsarex.Core;
    using Welsarex.Priririo.Finetuner.Core.Communication.Common;

    public class ExternalAccessoryConnectionCreator
         : BaseConnectionCreator<IExternalAccessoryDevice, IExternalAccessoryConnection>
    {
        private readonly string protocolString;
        private readonly int _connectionTimeoutMs;

        public ExternalAccessoryConnectionCreator(IService serviceHost, string externalAccessoryProtocol, int connectionTimeout)
            : base(serviceHost)
        {
            this.protocolString = externalAccessoryProtocol;
            this._connectionTimeoutMs = connectionTimeout;
        }
        protected override Func<CancellationToken, Task> GetOpenConnectionTask(IExternalAccessoryConnection connection, IExternalAccessoryDevice endpoint)
        {
            // The opener is deferred. When run, it passes the device's name and serial number, the
            // stored protocol and the constructor's timeout value unchanged, plus the caller's
            // token.
            return cancellationToken => connection.OpenAsync(endpoint.Name, endpoint.SerialNumber, this.protocolString, _connectionTimeoutMs, cancellationToken);
        }
    }
}
