/*
 * Snapshot of relay status: battery level, charging state, streaming flag, main controller state
 * and the RF transceiver state for each processor side.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.SlaveResponsePayloads;
using System.ComponentModel;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data
{
	public interface IWirelessRelayStateInformation : IData, IService, INotifyPropertyChanged, ICloneable<IData>
	{
		double BatteryLevel { get; set; }
		WirelessRelayChargingState ChargingState { get; set; }
		bool AudioStreaming { get; set; }

		/// <summary>
		/// The default values of these enums are UnInitialized and NotPaired (0), not NotSet
		/// (0xFF), unless an implementation assigns NotSet explicitly.
		/// </summary>
		WirelessRelayMainControllerState WirelessRelayState { get; set; }
		WirelessRelayRfTransceiverState LeftProcessorNrfState { get; set; }
		WirelessRelayRfTransceiverState RightProcessorNrfState { get; set; }
	}
}
