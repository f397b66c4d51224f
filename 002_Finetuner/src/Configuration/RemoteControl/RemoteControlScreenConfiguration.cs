/*
 * Reads and writes a user's remote control screen setup through the Settings helper, converting
 * between the stored flat record and the contract Configuration type. GetAsync falls back to a
 * default Configuration when nothing usable is stored. SaveAsync stamps the record with the user
 * id that GetAsync later checks. Both methods run synchronously and hand back tasks that are
 * already completed.
 */
using System.Threading.Tasks;
using Finetuner.Helpers;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Finetuner.Configuration.RemoteControl
{
    public class RemoteControlScreenConfiguration : Service, IRemoteControlScreenConfiguration
    {
        public Task<Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Configuration> GetAsync(long userId)
        {
            RemoteControlScreenSetupStored storedRemoteControlScreenSetup = Settings.GetRemoteControlScreenSetup(userId);

            // A record whose UserId differs from the requested one is treated as absent: asking
            // for user 7 while the stored record says 3 yields the default Configuration.
            if (storedRemoteControlScreenSetup == null || storedRemoteControlScreenSetup.UserId != userId)
            {
                return Task.FromResult(new Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Configuration());
            }

            // The arguments are positional, so their order must match the constructor's
            // parameters; note that Programs is passed before Inputs here.
            var setup =
                new Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Configuration(
                    storedRemoteControlScreenSetup.ShouldCombineVolume,
                    storedRemoteControlScreenSetup.ShouldCombineSensitivity,
                    storedRemoteControlScreenSetup.ShouldCombineRestoreDefaults,
                    storedRemoteControlScreenSetup.ShouldCombinePrograms,
                    storedRemoteControlScreenSetup.ShouldCombineInputs,
                    storedRemoteControlScreenSetup.ShouldCombineMicMonitor,
                    storedRemoteControlScreenSetup.ShouldCombineStreaming
                );

            return Task.FromResult(setup);
        }

        public Task SaveAsync(long userId, Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts.Configuration setup)
        {
            // UserId is set from the argument so that a later GetAsync for the same user passes
            // the ownership check.
            var storedRemoteControlScreenSetup = new RemoteControlScreenSetupStored
            {
                UserId = userId,
                ShouldCombineVolume = setup.ShouldCombineVolume,
                ShouldCombineSensitivity = setup.ShouldCombineSensitivity,
                ShouldCombineRestoreDefaults = setup.ShouldCombineRestoreDefaults,
                ShouldCombineInputs = setup.ShouldCombineInputs,
                ShouldCombinePrograms = setup.ShouldCombinePrograms,
                ShouldCombineMicMonitor = setup.ShouldCombineMicMonitor,
                ShouldCombineStreaming = setup.ShouldCombineStreaming,
            };

            Settings.SaveRemoteControlScreenSetup(userId, storedRemoteControlScreenSetup);

            return Task.CompletedTask;
        }
    }
}
