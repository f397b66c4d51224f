/*
 * Queries a set of communication interfaces for endpoints and connection factories. Endpoint
 * discovery awaits, one after another, each interface that offers an endpoints manager and
 * concatenates the results. The name overload filters that list. Factory lookup lazily yields the
 * factories that accept a given connection type.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Welsarex.Core;
    using Welsarex.Priririo.Finetuner.Core.Common;
    using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;

    public static class CommunicationInterfaceCollectionExtensions
    {
        public async static Task<IEnumerable<IEndpoint>> GetAvailableEndpointsAsync(
            this IEnumerable<ICommunicationInterface> communicationInterfaces, CancellationToken cancellationToken = default)
        {
            if (communicationInterfaces == null)
            {
                throw new ArgumentNullException();
            }

            var endpoints = new List<IEndpoint>();

            // Interfaces are queried in sequence, not in parallel, and cancellation is checked
            // before each one. An exception from one manager ends the whole scan.
            foreach (var communicationInterface in communicationInterfaces.GetServicesThatSupport<IEndpointsManager>())
            {
                cancellationToken.ThrowIfCancellationRequested();

                endpoints.AddRange(
                    await communicationInterface.FindService<IEndpointsManager>().GetAvailableEndpointsAsync(cancellationToken));
            }

            return endpoints;
        }

        public async static Task<IEnumerable<IEndpoint>> GetAvailableEndpointsAsync(
            this IEnumerable<ICommunicationInterface> communicationInterfaces, IEnumerable<string> names,
            CancellationToken cancellationToken = default)
        {
            if (communicationInterfaces == null)
            {
                throw new ArgumentNullException();
            }

            if (names == null)
            {
                throw new ArgumentNullException();
            }

            // Keeps endpoints whose display name equals any given name ignoring case. For example,
            // names {"sensor"} keeps "SENSOR" and "Sensor" but drops endpoints without a name, and
            // an empty names list keeps none. Where is deferred, so names is read only when the
            // result is enumerated.
            return (await communicationInterfaces.GetAvailableEndpointsAsync(cancellationToken)).Where(
                e => (e.DisplayName != null) && names.Any(
                delegate (string n)
                {
                    return e.DisplayName.Equals(n, StringComparison.OrdinalIgnoreCase);
                }));
        }

        public static IEnumerable<IConnectionFactory> GetConnectionFactoriesThatCreate(
            this IEnumerable<ICommunicationInterface> communicationInterfaces, Type connectionType)
        {
            // As an iterator, this body runs only when the result is enumerated, and every
            // enumeration queries the factories again.
            foreach (var communicationInterface in communicationInterfaces.GetServicesThatSupport<IConnectionFactory>())
            {
                var connectionFactory = communicationInterface.FindService<IConnectionFactory>();

                if (connectionFactory.IsSupported(connectionType))
                {
                    yield return connectionFactory;
                }
            }
        }

        public static IEnumerable<IConnectionFactory> GetConnectionFactoriesThatCreate<T>(
            this IEnumerable<ICommunicationInterface> communicationInterfaces)
        {
            return communicationInterfaces.GetConnectionFactoriesThatCreate(typeof(T));
        }
    }
}
