/*
 * Backs the modal page for setting a new goal for one user. Construction loads the user and fills
 * the picker with one entry per DataLoggingType. Picking a type reads the allowed hour range from
 * a fixed table, fetches the starting usage in minutes from the data-logging helper and resets the
 * target to the minimum. Saving sends type, target and starting usage to the goal service,
 * confirms with a dialog and closes the modal, while cancelling asks first. Three flags gate the
 * commands, and save stays disabled until a type has been selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Finetuner.Exceptions;
using Finetuner.Extensions.Goal;
using Finetuner.Models;
using Finetuner.Models.Goal;
using Finetuner.Services.Statistics.GoalManagement;
using Finetuner.Services.UserService;
using Finetuner.ViewModels.Adapters;
using Finetuner.ViewModels.Statistics.Helpers.Contracts;
using Finetuner.ViewModels.Statistics.SetNewGoal.Models;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Xamarin.Forms;


using Command = Xamarin.Forms.Command;

namespace Finetuner.ViewModels.Statistics.SetNewGoal
{
   /// <summary>
   ///   ViewModel for the <see cref="Finetuner.Views.Statistics.SetNewGoal.SetNewGoalPage" /> View.
   /// </summary>
   public class SetNewGoalViewModel : BaseViewModel
   {
      #region Fields

      private readonly long ownerId;
      private readonly IGoalManagementService goalManagementService;
      private readonly IModalNavigation modalNavigation;
      private readonly IDialog dialogService;
      private readonly IEnumerable<ProcessorUsageData> availableUsageData;
      private readonly IUserManagementService userManagementService;
      private readonly IAnalyticsService analyticsService;
      private readonly IDataLoggingHelper dataLoggingHelper;
      /// <summary>
      /// Starting usage handed to the service on save; stays 0 until a type has been picked.
      /// </summary>
      private int dataLoggingEntryInitialValueInMinutes;
      private string ownerName;
      private bool isGoalDescriptionViewVisible;
      private double minimumGoalTargetValue;
      private double maximumGoalTargetValue;
      private double targetGoalValue;

      private SelectableGoalViewModel selectedDataLoggingType;

      private ObservableCollection<SelectableGoalViewModel> dataloggingTypeSource = new ObservableCollection<SelectableGoalViewModel>();

      public string OwnerName
      {
         get => this.ownerName;

         set => SetProperty(ref this.ownerName, value);
      }

      /// <summary>
      /// Backed by the isGoalDescriptionViewVisible field and set only by the
      /// SelectedDataLoggingType setter.
      /// </summary>
      public bool IsGoalTypeSelected
      {
         get => this.isGoalDescriptionViewVisible;

         set => SetProperty(ref this.isGoalDescriptionViewVisible, value);
      }

      public double MinimumGoalTargetValue
      {
         get => this.minimumGoalTargetValue;

         set => SetProperty(ref this.minimumGoalTargetValue, value);
      }

      public double MaximumGoalTargetValue
      {
         get => this.maximumGoalTargetValue;

         set => SetProperty(ref this.maximumGoalTargetValue, value);
      }

      public double TargetGoalValue
      {
         get => this.targetGoalValue;

         set => SetProperty(ref this.targetGoalValue, value);
      }

      /// <summary>
      ///   Gets or sets the data logging type source which contains all available data logging types the user can choose from
      /// </summary>
      public ObservableCollection<SelectableGoalViewModel> DataloggingTypeSource
      {
         get => this.dataloggingTypeSource;

         set => SetProperty(ref this.dataloggingTypeSource, value);
      }

      public SelectableGoalViewModel SelectedDataLoggingType
      {
         get => this.selectedDataLoggingType;

         set
         {
            SetProperty(ref this.selectedDataLoggingType, value);

            // Any non-null selection marks a type as chosen, which ChangeCommandsCanExecute needs
            // before it will touch the save command.
            IsGoalTypeSelected = value != null;
         }
      }

      /// <summary>
      /// Allowed target hours per day for each type; picking a type missing from this table makes
      /// the indexer throw KeyNotFoundException.
      /// </summary>
      private readonly Dictionary<DataLoggingType, (double minimum, double maximum)> typeToRangeDictionary = new Dictionary<DataLoggingType, (double, double)>
      {
         {DataLoggingType.AverageUsagePerDayInHours, (1.0, 16)},
         {DataLoggingType.SpeechInNoiseAveragePerDayInHours, (0.5, 6)},
         {DataLoggingType.SpeechInQuietAveragePerDayInHours, (0.5, 6)},
      };

      #endregion

      #region Constructor

      public SetNewGoalViewModel(IGoalManagementService goalManagementService,
                                 IUserManagementService userManagementService,
                                 IAnalyticsService analyticsService,
                                 IDataLoggingHelper dataLoggingHelper,
                                 IModalNavigation modalNavigation,
                                 IDialog dialogService,
                                 IEnumerable<ProcessorUsageData> availableUsageData,
                                 long ownerId)
      {
         this.goalManagementService = goalManagementService;
         this.modalNavigation = modalNavigation;
         this.dialogService = dialogService;
         this.availableUsageData = availableUsageData;
         this.ownerId = ownerId;
         this.userManagementService = userManagementService;
         this.analyticsService = analyticsService;
         this.dataLoggingHelper = dataLoggingHelper;

         // Each command reads its own flag; the flags start with save off and cancel and type
         // change on.
         this.SaveChangesCommand = new Command(async () => await OnSaveChangesCommand(), () => this.saveCommandCanExecute);
         this.CancelChangesCommand = new Command(async () => await OnCancelChangesCommand(), () => this.cancelCommandCanExecute);
         this.DataloggingTypeChangedCommand = new Xamarin.Forms.Command<SelectableGoalViewModel>(x => OnDataloggingTypeChangedCommand(x), x => this.loggingTypeCommandCanExecute);

         SetupView();
      }

      private void SetupView()
      {
         FinetunerUser user = this.userManagementService.GetUserWithId(this.ownerId);
         // With no matching user the picker stays empty and OwnerName stays unset.
         if (user == null)
            return;

         // Enum.GetValues returns every member, ordered by underlying value, so each one appears
         // in the picker and selecting it needs a matching entry in typeToRangeDictionary.
         foreach (DataLoggingType item in Enum.GetValues(typeof(DataLoggingType)).Cast<DataLoggingType>())
         {
            this.DataloggingTypeSource.Add(new SelectableGoalViewModel(item, item.ToTranslatedName()));
         }

         OwnerName = user.FullName;
      }

      #endregion

      #region NavigationCommands

      public ICommand CancelChangesCommand { get; }

      public ICommand SaveChangesCommand { get; }

      public ICommand DataloggingTypeChangedCommand { get; }

      #endregion

      #region CommandActionsAndState

      private void ChangeCommandsCanExecute(bool value)
      {
         CanExecuteCommand(this.CancelChangesCommand, ref this.cancelCommandCanExecute, value);
         CanExecuteCommand(this.DataloggingTypeChangedCommand, ref this.loggingTypeCommandCanExecute, value);

         // The save flag is only changed while a type is selected, so before the first selection
         // it keeps its initial false whatever value is passed.
         if (IsGoalTypeSelected)
         {
            CanExecuteCommand(this.SaveChangesCommand, ref this.saveCommandCanExecute, value);
         }
      }

      /// <summary>
      /// ref lets this one helper update whichever flag field backs the given command; the cast to
      /// the Xamarin.Forms Command is needed because ChangeCanExecute is not on ICommand.
      /// </summary>
      private void CanExecuteCommand(ICommand command, ref bool canExecute, bool value)
      {
         if (command == null)
            return;

         canExecute = value;

         ((Command)command).ChangeCanExecute();
      }
      /// <summary>
      ///   Gets or sets whether the save command can execute or not
      /// </summary>
      private bool saveCommandCanExecute = false;

      /// <summary>
      ///   Gets or sets a value indicating whether the cancel command can execute or not
      /// </summary>
      private bool cancelCommandCanExecute = true;

      /// <summary>
      ///   Gets or sets a value indicating whether the data logging type command can execute or not
      /// </summary>
      private bool loggingTypeCommandCanExecute = true;

      #endregion

      #region Methods

      public async Task OnSaveChangesCommand()
      {
         // All commands are disabled for the whole save, so a second tap or a cancel cannot start
         // while the service call or the dialogs are pending.
         ChangeCommandsCanExecute(false);

         this.IsBusy = true;
         try
         {
            // If this throws, the success dialog, the analytics event and the pop are all skipped
            // and the page stays open.
            await this.goalManagementService.SetActiveGoalAsync(this.ownerId, 
                                                                this.SelectedDataLoggingType.TargetedDataType, 
                                                                this.TargetGoalValue, 
                                                                this.dataLoggingEntryInitialValueInMinutes);
            await this.dialogService.DisplayDialog("success.png",
                                                   Resource.AppResource.General_Success_dialog,
                                                   Resource.AppResource.StatisticsPage_Goal_Set_Success_txt,
                                                   Resource.AppResource.General_OK_btn, null, true);
            this.analyticsService.TrackEvent("GoalSuccessfullySet");
            // Runs only after the awaited success dialog returns.
            await this.modalNavigation.PopAsync(true);
         }
         catch (GeneralException generalException)
         {
            // A GeneralException shows its own title; any other exception shows the generic error
            // title with its message.
            await this.dialogService.DisplayDialog("error.png",
                                                   generalException.ErrorTitle,
                                                   generalException.Message,
                                                   Resource.AppResource.General_OK_btn, null, true);
         }
         catch (Exception exception)
         {
            await this.dialogService.DisplayDialog("error.png",
                                                   Resource.AppResource.General_Error_error,
                                                   exception.Message,
                                                   Resource.AppResource.General_OK_btn, null, true);
         }

         this.IsBusy = false;

         // Commands are re-enabled even after a successful save has closed the page.
         ChangeCommandsCanExecute(true);
      }

      public async Task OnCancelChangesCommand()
      {
         ChangeCommandsCanExecute(false);

         // Same dialog helper as elsewhere, with an empty icon and the no and yes texts as the two
         // buttons; only a true result closes the modal without saving.
         bool result = await this.dialogService.DisplayDialog("",
                                                              Resource.AppResource.General_Cancel_title,
                                                              Resource.AppResource.General_CancelLooseChanges_dialog,
                                                              Resource.AppResource.General_No_btn,
                                                              Resource.AppResource.General_Yes_txt, true);

         if (result)
            await this.modalNavigation.PopAsync(true);

         ChangeCommandsCanExecute(true);
      }

      public void OnDataloggingTypeChangedCommand(SelectableGoalViewModel selectedDataLoggingType)
      {
         ChangeCommandsCanExecute(false);

         // Uses the command parameter; the helper returns the highest total usage of this type
         // from the available usage data, kept for the save call.
         this.dataLoggingEntryInitialValueInMinutes = this.dataLoggingHelper.GetHighestTotalUsageOfDataLoggingType(selectedDataLoggingType.TargetedDataType, this.availableUsageData);

         // Item1 and Item2 are the minimum and maximum of the tuple:
         // SpeechInNoiseAveragePerDayInHours gives 0.5 to 6 hours, and AverageUsagePerDayInHours
         // gives 1.0 to 16.
         this.MinimumGoalTargetValue = this.typeToRangeDictionary[selectedDataLoggingType.TargetedDataType].Item1;
         this.MaximumGoalTargetValue = this.typeToRangeDictionary[selectedDataLoggingType.TargetedDataType].Item2;

         // The target is reset to the new minimum on every change, for instance 0.5 after picking
         // a speech type, so an earlier value outside the new range is not kept.
         this.TargetGoalValue = this.MinimumGoalTargetValue;

         // Save becomes enabled here only if SelectedDataLoggingType was already set, since this
         // command does not set it itself.
         ChangeCommandsCanExecute(true);
      }

      #endregion
   }
}
