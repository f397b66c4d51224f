/*
 * Builds the feedback view model with its services resolved from the app's service locator and
 * pushes a popup page that shows it. It then waits until the view model's task completes, so
 * callers resume only after the popup's work ends.
 */
using System;
using System.Threading.Tasks;
using Finetuner.ViewModels.Dialogs.Feedback;
using Finetuner.Views.Dialogs.Feedback;
using Welsarex.Core;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Finetuner.ViewModels.Adapters;
using Finetuner.Services.Feedback.FeedbackCounter;
using Finetuner.Services.Feedback.FeedbackLocalStorage;
using Finetuner.Services.Feedback.FeedbackRemoteStorage;

namespace Finetuner.Services.Feedback.FeedbackPopupPagePusher
{
    internal class FeedbackPopupPagePusherService : Service, IFeedbackPopupPagePusherService
    {
        private IPopupNavigation popupNavigation;
    
        public FeedbackPopupPagePusherService(IPopupNavigation popupNavigation)
        {
            this.popupNavigation = popupNavigation ?? throw new ArgumentNullException(nameof(popupNavigation));
        }

        public async Task CreateAndPushFeedbackPopupPage(bool manuallyTriggered)
        {
            // The manuallyTriggered flag is passed through unchanged. The other services are
            // looked up on each call rather than injected.
            var viewModel = new FeedbackViewModel(manuallyTriggered, App.Services.FindService<IFeedbackCounterService>(), App.Services.FindService<IFeedbackLocalStorageService>(), App.Services.FindService<IFeedbackRemoteStorageService>(), PopupNavigation.Instance, new Dialog());
            // The true argument asks for an animated push.
            await popupNavigation.PushAsync(new FeedbackPopupPage(viewModel), true);
            await viewModel.Task;
        }
    }
}
