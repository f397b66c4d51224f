/*
 * Creates the near-field search popup and shows it. The caller's user picture, processor and three
 * services are passed into a new view model. A new dialog page is bound to that view model and
 * pushed onto the popup stack.
 */
using System.Threading.Tasks;
using Finetuner.Abstractions;
using Finetuner.Models;
using Finetuner.Services.Hardware.Bluetooth;
using Finetuner.Services.Hardware.NearFieldSearch;
using Finetuner.ViewModels.Dialogs;
using Welsarex.Core;
using Rg.Plugins.Popup.Services;

namespace Finetuner.Views.Dialogs.NearFieldSearch
{
    public class NearFieldSearchDialogImplementation : Service, INearFieldSearchDialog
    {
        public async Task Show(string userPicture, MedicalDevice processor, 
            INearFieldSearchService nearFieldSearchService,
            IBluetoothAvailabilityService bluetoothAvailabilityService,
            ILocationBroadcastsReceiverService locationBroadcastsReceiverService)
        {
            // The view model gets the same PopupNavigation.Instance that displays the page below.
            var viewModel = new NearFieldSearchDialogViewModel(PopupNavigation.Instance, userPicture, processor,
                nearFieldSearchService, bluetoothAvailabilityService, locationBroadcastsReceiverService);
            var page = new NearFieldSearchDialog()
            {
                BindingContext = viewModel,
            };
            // Only the push is awaited, so this task does not wait for the user to close the
            // dialog.
            await PopupNavigation.Instance.PushAsync(page);
        }
    }
}
