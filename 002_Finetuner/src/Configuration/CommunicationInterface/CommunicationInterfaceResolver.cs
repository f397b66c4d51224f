/*
 * Resolves which communication interface a user should use by passing the user id, the user's
 * processors and the stored configuration to CommunicationInterfaceUtil.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Core;

namespace Finetuner.Configuration.CommunicationInterface
{
    public class CommunicationInterfaceResolver : Service, ICommunicationInterfaceResolver
    {
        private readonly ICommunicationInterfaceConfiguration communicationInterfaceConfiguration;

        public CommunicationInterfaceResolver(ICommunicationInterfaceConfiguration communicationInterfaceConfiguration)
        {
            // A null configuration fails here, at construction, rather than on the first Resolve.
            this.communicationInterfaceConfiguration = communicationInterfaceConfiguration ?? throw new ArgumentNullException(nameof(communicationInterfaceConfiguration));
        }

        public Task<CommunicationInterface> Resolve(long userId, IEnumerable<string> userProcessors)
        {
            // A null userProcessors throws inside an async method, so the ArgumentNullException
            // surfaces through the returned task, not synchronously.
            return CommunicationInterfaceUtil.GetPossibleCommunicationInterface(userId, userProcessors, communicationInterfaceConfiguration);
        }
    }
}
