/*
 * Plain mutable record that the Settings helper persists for one user's remote control screen,
 * holding the owning user id and one flag per screen section.
 */
namespace Finetuner.Configuration.RemoteControl
{
    public class RemoteControlScreenSetupStored
    {
        public long UserId { get; set; }

        public bool ShouldCombineVolume { get; set; }

        public bool ShouldCombineSensitivity { get; set; }

        public bool ShouldCombineRestoreDefaults { get; set; }

        public bool ShouldCombineInputs { get; set; }

        public bool ShouldCombinePrograms { get; set; }

        public bool ShouldCombineMicMonitor { get; set; }

        public bool ShouldCombineStreaming { get; set; }
    }
}
