/*
 * Freezes the remote control screen's connection and battery state for both processors and the
 * wireless relay, so the device detail screen works from values taken at one moment.
 * RemoteControlSnapshot.TakeSnapshot reads RemoteControlViewModel and hands each device to one of
 * the two smaller snapshot types. Each part is null when its device model is null, so
 * LeftProcessor, RightProcessor and WirelessRelay can each be null.
 */
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail
{
    public class ProcessorSnapshot
    {
        /// <summary>
        /// True only when the state is CONNECTED, and any other state counts as disconnected.
        /// </summary>
        public bool IsConnected { get; }
        public int BatteryPercentage { get; }

        public ProcessorSnapshot(bool isConnected, int batteryPercentage)
        {
            IsConnected = isConnected;
            BatteryPercentage = batteryPercentage;
        }

        /// <summary>
        /// The device model only decides whether a snapshot exists. The connection state and
        /// battery level come from the processor's remote control view model.
        /// </summary>
        public static ProcessorSnapshot TakeSnapshot(
            DeviceModel processorDeviceModel,
            IProcessorRemoteControlViewModel processorRemoteControlViewModel)
        {
            if (processorDeviceModel == null) return null;

            return new ProcessorSnapshot(
                processorRemoteControlViewModel.ConnectionState == Welsarex.Priririo.Finetuner.Core.Hardware.ConnectionState.CONNECTED,
                processorRemoteControlViewModel.BatteryLevel);
        }
    }

    public class RemoteControlSnapshot
    {
        public ProcessorSnapshot LeftProcessor { get; }
        public WirelessRelaySnapshot WirelessRelay { get; }
        public ProcessorSnapshot RightProcessor { get; }

        public RemoteControlSnapshot(WirelessRelaySnapshot wirelessRelay, ProcessorSnapshot leftProcessor, ProcessorSnapshot rightProcessor)
        {
            WirelessRelay = wirelessRelay;
            LeftProcessor = leftProcessor;
            RightProcessor = rightProcessor;
        }

        public static RemoteControlSnapshot TakeSnapshot(RemoteControlViewModel remoteControlViewModel)
        {
            return new RemoteControlSnapshot(
                WirelessRelaySnapshot.TakeSnapshot(
                    remoteControlViewModel.WirelessRelay),
                ProcessorSnapshot.TakeSnapshot(
                    remoteControlViewModel.ProcessorLeft,
                    remoteControlViewModel.LeftProcessorViewModel),
                ProcessorSnapshot.TakeSnapshot(
                    remoteControlViewModel.ProcessorRight,
                    remoteControlViewModel.RightProcessorViewModel)
            );
        }
    }

    public class WirelessRelaySnapshot
    {
        public bool Connected { get; }
        public int BatteryPercentage { get; }

        public WirelessRelaySnapshot(bool connected, int batteryPercentage)
        {
            Connected = connected;
            BatteryPercentage = batteryPercentage;
        }

        /// <summary>
        /// Unlike the processor snapshot, both values come from the device model itself, and
        /// BatteryLevel is cast to int.
        /// </summary>
        public static WirelessRelaySnapshot TakeSnapshot(DeviceModel wirelessRelayDeviceModel)
        {
            if (wirelessRelayDeviceModel == null) return null;

            return new WirelessRelaySnapshot(
                wirelessRelayDeviceModel.State == Welsarex.Priririo.Finetuner.Core.Hardware.ConnectionState.CONNECTED,
                (int)wirelessRelayDeviceModel.BatteryLevel);
        }
    }
}
