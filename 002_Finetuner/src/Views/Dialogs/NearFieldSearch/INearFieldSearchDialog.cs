/*
 * Contract for a dialog that shows a user picture and a processor, and receives the near-field
 * search, Bluetooth availability and location broadcast services it works with.
 */
using System.Threading.Tasks;
using Finetuner.Models;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Abstractions;

namespace Finetuner.Views.Dialogs.NearFieldSearch
{
	public interface INearFieldSearchDialog
	{
		Task Show(
			string userPicture, 
			MedicalDevice processor, 
			Services.Hardware.NearFieldSearch.INearFieldSearchService nearFieldSearchService, 
			IBluetoothAvailabilityService bluetoothAvailabilityService, 
			ILocationBroadcastsReceiverService locationBroadcastsReceiverService);
	}
}
