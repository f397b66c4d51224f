using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Finetuner.Configuration.RemoteControl
{
    public interface IRemoteControlScreenConfiguration
    {
        /// <summary>
        /// The Configuration type is the remote control contract type imported through the using
        /// directive.
        /// </summary>
        Task<Configuration> GetAsync(long userId);
        Task SaveAsync(long userId, Configuration remoteControlScreenSetup);
    }
}
