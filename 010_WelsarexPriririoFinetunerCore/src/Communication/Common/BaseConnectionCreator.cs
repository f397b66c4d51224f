/*
 * Turns an endpoint into a ConnectionDescriptor. It checks the endpoint type, asks the host's
 * communication interfaces for the first factory able to build TConnection, creates the
 * connection, and pairs it with the subclass's deferred open step. A failed step returns null
 * rather than throwing.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Welsarex.Core;
    using Welsarex.Priririo.Finetuner.Core.Communication.Common.Connections;
    using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;

    public abstract class BaseConnectionCreator<TEndpoint, TConnection> : Service, IFactory
        where TEndpoint : IEndpoint
        where TConnection : IConnection
    {
        protected IService Services;

        protected BaseConnectionCreator(IService serviceHost)
        {
            this.Services = serviceHost;
        }

        protected abstract Func<CancellationToken, Task> GetOpenConnectionTask(TConnection connection, TEndpoint endpoint);

        public virtual object Create(object parameters)
        {
            if (!this.IsSupported(parameters))
            {
                return null;
            }

            var endpoint = (TEndpoint)parameters;

            // Uses the first matching factory in the order the host returns its interfaces; any
            // other interface able to build TConnection is ignored.
            var connectionFactory = Services.FindServices<ICommunicationInterface>().GetConnectionFactoriesThatCreate<TConnection>().FirstOrDefault();

            if (connectionFactory == null)
            {
                return null;
            }

            var connection = (TConnection)connectionFactory.Create<TConnection>();

            if (connection == null)
            {
                return null;
            }

            return new ConnectionDescriptor 
                {
                    Connection = connection,
                    Endpoint = endpoint,
                    OpenConnectionTask = this.GetOpenConnectionTask(connection, endpoint),
                };
        }

        public virtual bool IsSupported( object parameters)
        {
            // A null host makes every request unsupported, so Create returns null before Services
            // is used.
            return ((parameters is TEndpoint) && (this.Services != null));
        }
    }
}
