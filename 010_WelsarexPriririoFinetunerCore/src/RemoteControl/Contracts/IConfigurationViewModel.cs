/*
 * Read-only, observable flags telling, for each control group, whether the control should act on
 * both processors together.
 */
namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    using System.ComponentModel;

    public interface IConfigurationViewModel : INotifyPropertyChanged
    {
        bool ShouldCombineVolume { get; }

        bool ShouldCombineSensitivity { get; }

        bool ShouldCombineRestoreDefaults { get; }

        bool ShouldCombinePrograms { get; }

        bool ShouldCombineInputs { get; }

        bool ShouldCombineMicMonitor { get; }

        bool ShouldCombineStreaming { get; }
    }
}
