using Finetuner.Exceptions;
using Finetuner.Models.Goal;
using Finetuner.Resource;
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Statistics.DeactivateGoal.Models;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Statistics.DeactivateGoal
{
    /// <summary>
    /// The body and the operations of the popup page usually shown in the case that an active goal needs to be deactivated by removing it from the record Goals.
    /// </summary>
    public class DeactivateGoalViewModel : BaseViewModel
    {
        private readonly IModalNavigation modalNavigation;

        private readonly IDialog dialog;

        private readonly IGoalManagementService goalManagementService;

        private readonly IAnalyticsService analyticsService;

        private bool canPrimaryExecute = false;

        private bool canSecondaryAndCheckboxExecute = true;

        public DeactivateGoalViewModel(
            IModalNavigation modalNavigation,
            IDialog dialog,
            IGoalManagementService goalManagementService,
            IAnalyticsService analyticsService)
        {
            // Primary starts disabled and is only enabled once at least one goal is selected,
            // through ChangeCanPrimaryExecute.
            PrimaryCommand = new Command(async(_) => await OnPrimaryCommand(), _ => canPrimaryExecute);
            SecondaryCommand = new Command(async (_) =>  await OnSecondaryCommand(), _ => canSecondaryAndCheckboxExecute);
            // The checklist shares its flag with the close button, so selection is frozen while a
            // dialog or the backend call is running.
            ActiveGoalPressedCommand = new Command<SelectableGoal>((goal) => OnActiveGoalPressedCommand(goal), a => canSecondaryAndCheckboxExecute);
            this.modalNavigation = modalNavigation;
            this.dialog = dialog;
            this.goalManagementService = goalManagementService;
            this.analyticsService = analyticsService;
        }

        /// <summary>
        /// Commands body can execute.
        /// </summary>
        private void ChangeCanCommandsExecute(bool canExecute)
        {
            // Every command is switched together so that no second tap can start while the confirm
            // or cancel flow awaits a dialog.
            ChangeCanPrimaryExecute(canExecute);
            canSecondaryAndCheckboxExecute = canExecute;
            SecondaryCommand.ChangeCanExecute();
            ActiveGoalPressedCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Primary command body can execute.
        /// </summary>
        private void ChangeCanPrimaryExecute(bool canExecute)
        {
            canPrimaryExecute = canExecute;
            PrimaryCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Loads the given active <see cref="DataLoggingGoal"/>s into the popup.
        /// </summary>
        /// <param name="parameter"> is a list of <see cref="DataLoggingGoal"/>s fetch from backend.</param>
        public override Task LoadAsync(object parameter = null)
        {
            // Items are appended without clearing ActiveGoals first, so loading twice lists every
            // goal twice.
            IsBusy = true;
            if (parameter != null)
            {
                // The parameter must be an IEnumerable of DataLoggingGoal; any other non-null type
                // throws InvalidCastException here.
                var activeGoals = (IEnumerable<DataLoggingGoal>)parameter;
                foreach (DataLoggingGoal item in activeGoals)
                {
                    ActiveGoals.Add(new SelectableGoal(item.Id, item.InitialValueUpdatedDate, item.TargetDataType));
                }
            }

            IsBusy = false;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Popup view active goals collection.
        /// </summary>
        public ObservableCollection<SelectableGoal> ActiveGoals { get; } = new ObservableCollection<SelectableGoal>();

        /// <summary>
        /// Confirm button command. Triggers the deactivation action for <see cref="DataLoggingGoal"/>s item/items. If the action is triggered, pop the current page.
        /// </summary>
        public Command PrimaryCommand { get; }

        /// <summary>
        /// Close button command. Closes the popup page.
        /// </summary>
        public Command SecondaryCommand { get; }

        /// <summary>
        /// Check list click command. Collect selected <see cref="DataLoggingGoal"/>s.
        /// </summary>
        public Command<SelectableGoal> ActiveGoalPressedCommand { get; }

        /// <summary>
        /// Mark the active goals that exists in the current popup page as selected when they are cliked and if the confirm button should execute.
        /// </summary>
        /// <param name="goalToDeactivate"> is the <see cref="SelectableGoal"/> that is clicked while on popup page.</param>
        private void OnActiveGoalPressedCommand(SelectableGoal goalToDeactivate)
        {
            foreach (SelectableGoal activeGoal in ActiveGoals)
            {
                // Matched by id, not by reference, so a SelectableGoal with the same GoalId
                // toggles the listed item. Tapping it again deselects it.
                if (activeGoal.GoalId == goalToDeactivate.GoalId)
                {
                    activeGoal.IsSelected = !activeGoal.IsSelected;
                }
            }

            var selectedGoals = ActiveGoals.Where(activeGoal => activeGoal.IsSelected);

            // Confirm stays enabled only while at least one goal is selected; clearing the last
            // selection disables it again.
            ChangeCanPrimaryExecute(selectedGoals.Any());
        }

        /// <summary>
        /// Calls the backend service to deactivate the <see cref="DataLoggingGoal"/>s goal that is/are selected.
        /// </summary>
        private async Task OnPrimaryCommand()
        {
            IsBusy = true;
            ChangeCanCommandsExecute(false);

            var selectedGoals = ActiveGoals.Where(activeGoal => activeGoal.IsSelected);

            // This return leaves IsBusy true and every command disabled, because the re-enable at
            // the end is skipped.
            if (!selectedGoals.Any())
            { // should never arrive here due to the condition for primary command execute
                return; 
            }

            // The dialog is awaited before the try, so a failure inside the dialog itself is not
            // caught by the handlers below.
            var shouldDeactivate = await
                dialog.DisplayDialog(string.Empty,
                AppResource.StatisticsPage_Goal_Deactivate_title,
                AppResource.StatisticsPage_Goal_Deactivate_dialog,
                AppResource.General_No_btn,
                AppResource.General_Yes_txt,
                true);
            try
            {
                // A "No" answer falls through to re-enabling the commands, and the popup stays
                // open with the selection unchanged.
                if (shouldDeactivate)
                {
                    await goalManagementService.DeactivateGoalsAsync(GetGoalsIds(selectedGoals));

                    _ = await dialog.DisplayDialog(
                            "success.png",
                            AppResource.General_Success_dialog,
                            AppResource.StatisticsPage_Goal_Deactivate_Success_txt,
                            AppResource.General_OK_btn,
                            null,
                            true);
                    analyticsService.TrackEvent("GoalSuccessfullyDeactivated");
                    // The success dialog and the analytics event come before the pop, so the user
                    // confirms the result before the popup closes.
                    await modalNavigation.PopAsync(true);
                }
            }
            catch (GeneralException exception)
            {
                _ = await dialog.DisplayDialog(
                        "error.png",
                        exception.ErrorTitle, exception.Message,
                        AppResource.General_OK_btn,
                        null,
                        true);
            }
            catch (Exception)
            {
            }

            // This runs on success, on "No" and after either catch, so the controls are usable
            // again whenever the popup remains.
            ChangeCanCommandsExecute(true);
            IsBusy = false;
        }

        /// <summary>
        /// Ids are copied into a list so that the lazy Where query over ActiveGoals is enumerated
        /// only once, before the service call.
        /// </summary>
        private static List<long> GetGoalsIds(IEnumerable<SelectableGoal> selectedGoals)
        {
            var goalsId = new List<long>();
            foreach (SelectableGoal selectedGoal in selectedGoals)
            {
                goalsId.Add(selectedGoal.GoalId);
            }

            return goalsId;
        }

        /// <summary>
        /// Close the popup page.
        /// </summary>
        private async Task OnSecondaryCommand()
        {
            ChangeCanCommandsExecute(false);
            bool shouldCancel = await
                this.dialog.DisplayDialog(
                    string.Empty,
                    AppResource.General_Cancel_title,
                    AppResource.General_Cancel_txt,
                    AppResource.General_Cancel_btn,
                    AppResource.General_OK_btn,
                    true);

            // When the user chooses not to cancel, the commands are re-enabled and the selection
            // is kept.
            if (shouldCancel)
            {
                await modalNavigation.PopAsync(true);
            }
            ChangeCanCommandsExecute(true);
        }
    }
}
