/*
 * Top-level remote control view model. It exposes the relay model, one view model for each
 * processor side plus a combined one, and the combine configuration. Its flags tell which
 * processors are active or connected, and whether a disabled or unpaired one is present.
 */
namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    using System.ComponentModel;
    using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Model;

    public interface IFinetunerRemoteControlViewModel : INotifyPropertyChanged
    {
        IWirelessRelayModel WirelessRelayModel { get; }

        IProcessorRemoteControlViewModel ProcessorLeftViewModel { get; }

        IProcessorRemoteControlViewModel ProcessorRightViewModel { get; }

        IProcessorRemoteControlCombinedViewModel ProcessorCombinedControlViewModel { get; }

        IConfigurationViewModel ConfigurationViewModel { get; }

        bool IsLeftProcessorActive { get; }

        bool IsRightProcessorActive { get; }

        bool AreBothProcessorsActive { get; }

        bool IsDisabledProcessorPresent { get; }

        bool IsUnpairedProcessorPresent { get; }

        bool AreBothProcessorsConnected { get; }
    }
}
