/*
 * Dialog returning how it ended: dismissed, cancelled, or with a chosen link, either wireless
 * relay or Bluetooth LE.
 */
using System.Threading.Tasks;

namespace Finetuner.Views.Dialogs.CommunicationTypeSelection
{
	public enum CommunicationTypeSelectionDialogResult
	{
		Dismissed,
		Cancelled,
		WirelessRelay,
		BluetoothLe
	}

	public interface ICommunicationTypeSelectionDialog
	{
		Task<CommunicationTypeSelectionDialogResult> Show();
	}
}
