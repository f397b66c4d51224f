/*
 * Opens the achievement popup and waits until it is closed. Show creates a fresh view model and
 * page, pushes the page, then awaits the view model's ConfirmedTask. Callers therefore resume only
 * after the user or the system dismisses the dialog.
 */
using System;
using System.Threading.Tasks;

using Finetuner.Models.Goal;
using Finetuner.Views.Dialogs;

using Welsarex.Core;

using Rg.Plugins.Popup.Contracts;

namespace Finetuner.ViewModels.Dialogs.AchievementDialog.Services
{
    public class AchievementDialogService : Service, IAchievementDialogService
    {
        private readonly IPopupNavigation popupNavigation;

        public AchievementDialogService(IPopupNavigation popupNavigation)
        {
            this.popupNavigation = popupNavigation;
        }

        public async Task Show(LevelOfAchivement achievementLevel, DataLoggingType targetDataType)
        {
            var viewModel = new AchievementDialogViewModel(popupNavigation, achievementLevel, targetDataType);
            var page = new Views.Dialogs.AchievementDialog(viewModel);

            await popupNavigation.PushAsync(page, true);
            await viewModel.ConfirmedTask;
        }
        public async Task DissmissDialogs()
        {
            try
            {
                // This closes every open popup, not only the achievement dialog, and ignores any
                // exception so callers need no error handling.
                await popupNavigation?.PopAllAsync(true);
            }
            catch (Exception)
            {
            }
        }
    }
}
