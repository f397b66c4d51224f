/*
 * Immutable set of seven flags that say which remote-control features should be combined. Every
 * flag is false unless it is passed to the second constructor.
 */
namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    public class Configuration
    {
        /// <summary>
        /// Chosen by new Configuration(), since C# prefers the overload that needs no default
        /// arguments; it leaves every flag false.
        /// </summary>
        public Configuration()
        {
        }

        /// <summary>
        /// Every argument is optional, so callers can name only the flags they want to set, for
        /// example shouldCombineVolume: true.
        /// </summary>
        public Configuration(
            bool shouldCombineVolume = false,
            bool shouldCombineSensitivity = false,
            bool shouldCombineRestoreDefaults = false,
            bool shouldCombinePrograms = false,
            bool shouldCombineInputs = false,
            bool shouldCombineMicMonitor = false,
            bool shouldCombineStreaming = false)
        {
            ShouldCombineVolume = shouldCombineVolume;
            ShouldCombineSensitivity = shouldCombineSensitivity;
            ShouldCombineRestoreDefaults = shouldCombineRestoreDefaults;
            ShouldCombinePrograms = shouldCombinePrograms;
            ShouldCombineInputs = shouldCombineInputs;
            ShouldCombineMicMonitor = shouldCombineMicMonitor;
            ShouldCombineStreaming = shouldCombineStreaming;
        }

        public bool ShouldCombineVolume { get; }

        public bool ShouldCombineSensitivity { get; }

        public bool ShouldCombineRestoreDefaults { get; }

        public bool ShouldCombinePrograms { get; }

        public bool ShouldCombineInputs { get; }

        public bool ShouldCombineMicMonitor { get; }

        public bool ShouldCombineStreaming { get; }
    }
}
