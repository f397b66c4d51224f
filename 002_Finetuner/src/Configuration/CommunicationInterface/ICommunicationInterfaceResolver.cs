/*
 * Works out which CommunicationInterface flags apply to a user from the user's ID and processor
 * names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Welsarex.Core;

namespace Finetuner.Configuration.CommunicationInterface
{
    public interface ICommunicationInterfaceResolver: IService
    {
        Task<CommunicationInterface> Resolve(long userId, IEnumerable<string> userProcessors);
    }
}
