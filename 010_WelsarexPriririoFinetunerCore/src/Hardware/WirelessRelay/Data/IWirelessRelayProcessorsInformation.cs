/*
 * Records, for each processor side, whether it is paired with the relay, its numeric id and which
 * RF transceiver serves it.
 */
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets;
using System.ComponentModel;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Data
{
	public interface IWirelessRelayProcessorsInformation : IData, IService, INotifyPropertyChanged, ICloneable<IData>
	{
		bool LeftProcessorPaired { get; set; }
		int LeftProcessorId { get; set; }
		/// <summary>
		/// An uninitialised value of this enum is Both (0), not NotSet (0xFF), so an implementation
		/// has to set NotSet itself.
		/// </summary>
		WirelessRelayRfTransceiver LeftProcessorAssignedRfTransceiver { get; set; }

		bool RightProcessorPaired { get; set; }
		int RightProcessorId { get; set; }
		WirelessRelayRfTransceiver RightProcessorAssignedRfTransceiver { get; set; }
	}
}
