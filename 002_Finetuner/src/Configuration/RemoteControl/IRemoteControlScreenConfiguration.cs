using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Finetuner.Configuration.RemoteControl
{
    using Configuration = Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Configuration;

    public interface IRemoteControlScreenConfiguration
    {
        /// <summary>
        /// The Configuration type is the remote control contract type, named by the alias inside
        /// the namespace (the namespace Finetuner.Configuration would hide it otherwise).
        /// </summary>
        Task<Configuration> GetAsync(long userId);
        Task SaveAsync(long userId, Configuration remoteControlScreenSetup);
    }
}
