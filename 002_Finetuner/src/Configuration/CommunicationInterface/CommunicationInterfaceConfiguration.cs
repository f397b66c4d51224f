/*
 * Keeps each user's chosen communication interface in Helpers.Settings. Both methods finish
 * synchronously and return completed tasks.
 */
using System.Threading.Tasks;
using Welsarex.Core;

namespace Finetuner.Configuration.CommunicationInterface
{
    public class CommunicationInterfaceConfiguration : Service, ICommunicationInterfaceConfiguration
    {
        public Task<CommunicationInterface> GetAsync(long userId)
        {
            CommunicationInterfaceSetup setup = Helpers.Settings.GetCommunicationInterfaceSetup(userId);
            // A user with no saved setup reads as NotDefined, which the resolver treats as
            // "nothing chosen yet".
            return setup == null ? Task.FromResult(CommunicationInterface.NotDefined) : Task.FromResult(setup.CommunicationInterface);
        }

        public Task SaveAsync(long userId, CommunicationInterface communicationInterface)
        {
            Helpers.Settings.SaveCommunicationInterfaceSetup(userId, new CommunicationInterfaceSetup { CommunicationInterface = communicationInterface });
            return Task.CompletedTask;
        }
    }
}
