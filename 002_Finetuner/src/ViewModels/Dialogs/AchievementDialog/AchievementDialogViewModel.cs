/*
 * Drives a popup that announces a reached goal level and reports how the popup ended through
 * ConfirmedTask. The constructor stores the level and goal type and fills the header and
 * description text once. The task completes with DismissedByTheUser after the close command pops
 * the popup, or with DismissedByTheSystem when UnloadAsync runs. TrySetResult lets the first of
 * these win and ignores the later one.
 */
using System;
using System.Threading.Tasks;

using Finetuner.Models.Goal;
using Finetuner.Resource;
using Finetuner.ViewModels.Dialogs.AchievementDialog.Extensions;
using Finetuner.ViewModels.Dialogs.AchievementDialog.Services;

using Welsarex.Core.Data;

using Rg.Plugins.Popup.Contracts;

using Xamarin.Forms;
namespace Finetuner.ViewModels.Dialogs.AchievementDialog
{
    public class AchievementDialogViewModel : BaseViewModel
    {
        private readonly IPopupNavigation popupNavigation;
        private readonly LevelOfAchivement achievementLevel;
        private readonly DataLoggingType goalType;

        public Task<AchievementDialogResult> ConfirmedTask => tcs.Task;

        public string HeaderText { get; set; }
        public string DescriptionParagraphText { get; set; }
        public LevelOfAchivement AchievementLevel { get; set; }

        public Command CloseDialogCommand { get; }

        bool canCloseDialog = true;
        readonly TaskCompletionSource<AchievementDialogResult> tcs = new TaskCompletionSource<AchievementDialogResult>();

        public AchievementDialogViewModel(IPopupNavigation popupNavigation, LevelOfAchivement achievementLevel, DataLoggingType goalType)
        {
            this.popupNavigation = popupNavigation;
            this.achievementLevel = achievementLevel;
            this.goalType = goalType;

            // The can-execute check reads canCloseDialog, so ChangeCanExecute can disable the
            // button while a close is in progress and block repeated taps.
            CloseDialogCommand = new Command(async () => await OnCloseDialogCommand(), () => canCloseDialog);
            SetupView();
        }

        public Task UnloadAsync()
        {
            // If the user already closed the dialog, the task keeps DismissedByTheUser and this
            // call changes nothing.
            return Task.Run(() => tcs.TrySetResult(AchievementDialogResult.DismissedByTheSystem));
        }
        void SetupView()
        {
            HeaderText = AppResource.StatisticsPage_Goal_Achievement_title;
            // The message text depends on both the level and the goal type; the extension method
            // builds it.
            DescriptionParagraphText = achievementLevel.ToAchievementReachedMessage(goalType);
            AchievementLevel = achievementLevel;
        }

        private async Task OnCloseDialogCommand()
        {
            ChangeCanExecute(false);

            try
            {
                // The result is set only after the pop succeeds. If PopAsync throws, the exception
                // is ignored, the task stays pending and the command is enabled again.
                await popupNavigation.PopAsync(true);

                tcs.TrySetResult(AchievementDialogResult.DismissedByTheUser);
            }
            catch (Exception)
            {
            }

            ChangeCanExecute(true);
        }

        private void ChangeCanExecute(bool value)
        {
            canCloseDialog = value;
            CloseDialogCommand.ChangeCanExecute();
        }
    }
}
