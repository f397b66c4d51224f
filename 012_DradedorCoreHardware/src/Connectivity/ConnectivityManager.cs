/*
 * Creates one connection through the factory passed to the constructor, at construction time, and
 * keeps it in a private field for the lifetime of the manager.
 */
using System.Collections.Concurrent;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Hardware.Contracts;
using Dradedor.Core.Hardware.Contracts.Connectivity;
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;

namespace Dradedor.Core.Hardware.Connectivity
{
    internal class ConnectivityManager
    {
        private IConnection connection;

        public ConnectivityManager(IConnectionFactory connectionFactory)
        {
            connection = connectionFactory.CreateConnection();
        }
    }
}
