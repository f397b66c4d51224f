/*
 * Lets the user pick one active processor per ear side for a given user. The constructor loads the
 * user by id and splits its remote-type devices into left and right lists. It preselects the first
 * entry of each list. Tapping an entry clears that side's selection and selects the tapped entry,
 * so each side keeps at most one selection. Save sends the selection for every side that has more
 * than one processor to the change service, shows a success dialog, pops the page and logs an
 * analytics event. Cancel asks for confirmation first. While either command runs,
 * commandsCanExecute is false so Save and Cancel cannot start again.
 */
using Finetuner.Extensions;
using Finetuner.Models;
using Finetuner.Resource;
using Finetuner.Services.UserService;
using Finetuner.Services.UserService.ChangeActiveProcessor;
using Finetuner.ViewModels.Adapters;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.ChangeActiveProcessor
{
  public class ChangeActiveProcessorViewModel : BaseViewModel
  {
    private readonly IChangeActiveProcessorService changeActiveProcessorService;
    private readonly IDialog dialog;
    private readonly INavigation navigation;
    private readonly IAnalyticsService analyticsService;

    /// <summary>
    /// Bound list for the left side. It holds SelectableProcessor snapshots, not the devices
    /// themselves.
    /// </summary>
    public ObservableCollection<SelectableProcessor> LeftProcessors { get; } = new ObservableCollection<SelectableProcessor>();

    public ObservableCollection<SelectableProcessor> RightProcessors { get; } = new ObservableCollection<SelectableProcessor>();

    /// <summary>
    /// Shared gate that both command predicates read. ChangeCommandsCanExecute flips it and
    /// refreshes Save and Cancel.
    /// </summary>
    bool commandsCanExecute = true;
    bool canCancel = true;
    bool canSave = true;

    FinetunerUser currentUser;

    public ChangeActiveProcessorViewModel(
      long userId,
      IChangeActiveProcessorService changeActiveProcessorService,
      IUserManagementService userManagementService,
      IDialog dialog,
      INavigation navigation,
      IAnalyticsService analyticsService)
    {
      this.changeActiveProcessorService = changeActiveProcessorService ?? throw new ArgumentNullException(nameof(changeActiveProcessorService));
      this.dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
      this.navigation = navigation ?? throw new ArgumentNullException(nameof(navigation));
      this.analyticsService = analyticsService ?? throw new ArgumentNullException(nameof(analyticsService));

      Title = AppResource.UserPage_ActiveProcessor_title;

      CancelCommand = new Command(async () => await OnCancelAsync(), () => canCancel && commandsCanExecute);
      SaveCommand = new Command(async () => await OnSaveAsync(), () => canSave && commandsCanExecute);
      TappedCommand = new Command<SelectableProcessor>(OnProcessorTapped, _ => commandsCanExecute);

      // The processor lists are built from this user, and OnSaveAsync sends its Id to the service.
      currentUser = userManagementService.GetUserWithId(userId);
      SetupProcessorsList();
      analyticsService.TrackEvent("ActiveProcessorScreenOpened");
    }

    /// <summary>
    /// Each list keeps only Remote-type devices of one side, in reverse of their MedicalDevices
    /// order. For example, left devices [A, B] become [B, A], and B starts selected.
    /// </summary>
    private void SetupProcessorsList()
    {
      LeftProcessors.Clear();
      currentUser.MedicalDevices
        .Where(x => x.Side == Side.Left && x.Type == Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.Remote)
        .Select(processor => new SelectableProcessor(processor)).Reverse()
        .ForEach(processor => LeftProcessors.Add(processor));

      RightProcessors.Clear();
      currentUser.MedicalDevices
        .Where(x => x.Side == Side.Right && x.Type == Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner.MedicalDeviceType.Remote)
        .Select(processor => new SelectableProcessor(processor)).Reverse()
        .ForEach(processor => RightProcessors.Add(processor));

      if (LeftProcessors.Any())
        LeftProcessors.First().IsSelected = true;
      if (RightProcessors.Any())
        RightProcessors.First().IsSelected = true;
    }

    void ChangeCommandsCanExecute(bool value)
    {
      commandsCanExecute = value;
      ((Command)CancelCommand).ChangeCanExecute();
      ((Command)SaveCommand).ChangeCanExecute();
    }

    public ICommand TappedCommand { get; }

    void OnProcessorTapped(SelectableProcessor selectedProcessor)
    {
      // Clears only the tapped processor's side, so a selection on the other side stays.
      DeselectAlreadySelectedProcessor(selectedProcessor.Side);
      selectedProcessor.IsSelected = true;
    }

    void DeselectAlreadySelectedProcessor(Side side)
    {
      if (side == Side.Left)
        LeftProcessors.ForEach(x => x.IsSelected = false);
      else RightProcessors.ForEach(x => x.IsSelected = false);
    }

    public ICommand CancelCommand { get; }

    async Task OnCancelAsync()
    {
      IsBusy = true;
      ChangeCommandsCanExecute(false);
      // The cancel button reads No and the accept button reads Yes. A true result pops the page
      // and discards the selection.
      bool shouldClose = await dialog.DisplayDialog(
        "",
        AppResource.General_Cancel_title,
        AppResource.General_CancelLooseChanges_dialog,
        AppResource.General_No_btn,
        AppResource.General_Yes_txt);

      if (shouldClose)
        await navigation.PopAsync();

      ChangeCommandsCanExecute(true);
      IsBusy = false;
    }

    public ICommand SaveCommand { get; }

    async Task OnSaveAsync()
    {
      ChangeCommandsCanExecute(false);
      IsBusy = true;

      // A side with zero or one processor is skipped. Otherwise the first selected entry's Id
      // becomes that side's active processor.
      if (LeftProcessors.Count > 1 && LeftProcessors.Any(x => x.IsSelected))
        changeActiveProcessorService.SetActiveProcessor(currentUser.Id, LeftProcessors.First(x => x.IsSelected).Id);

      if (RightProcessors.Count > 1 && RightProcessors.Any(x => x.IsSelected))
        changeActiveProcessorService.SetActiveProcessor(currentUser.Id, RightProcessors.First(x => x.IsSelected).Id);

      // Shown only with an OK button, and awaited so the page pops after the user dismisses it.
      await dialog.DisplayDialog(
        "success.png",
        AppResource.General_Success_dialog,
        AppResource.UserPage_ActiveProcessorSuccess_dialog,
        AppResource.General_OK_btn);
      await navigation.PopAsync();
      analyticsService.TrackEvent("ActiveProcessorSavingSuccessful");
      ChangeCommandsCanExecute(true);
      IsBusy = false;
    }
  }
}
