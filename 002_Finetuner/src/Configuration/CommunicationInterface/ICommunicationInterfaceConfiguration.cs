/*
 * Reads and saves each user's CommunicationInterface flags asynchronously, keyed by the user's
 * numeric ID; it is also a Welsarex IService.
 */
using System.Threading.Tasks;
using Welsarex.Core;

namespace Finetuner.Configuration.CommunicationInterface
{
    public interface ICommunicationInterfaceConfiguration : IService
    {
        Task<CommunicationInterface> GetAsync(long userId);
        Task SaveAsync(long userId, CommunicationInterface communicationInterfaceSetup);
    }
}
