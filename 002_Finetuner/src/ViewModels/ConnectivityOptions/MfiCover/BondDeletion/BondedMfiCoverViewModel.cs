/*
 * Lets the user pick one of the MFi covers currently connected to the phone and delete its bond.
 * BondingDeletionViewModel fills BondedMfiCovers from IMfiConnectedDevices in ReloadMfiCovers.
 * Each entry is a BondedMfiCoverViewModel, and the pressed command keeps its IsSelected flag
 * exclusive. The primary command has two roles: with no cover selected it reloads the list, and
 * with one selected it asks for confirmation, calls IBondDeletionService and closes the modal on
 * success. Read failures go through readingErrorMapper into an inline error state that also turns
 * the button into a retry button, while delete failures go through writingErrorMapper into a
 * dialog. Two flags, canExecute and canPrimaryExecute, gate the commands and are switched off and
 * back on around the awaited work.
 */
using System;
using System.Collections.ObjectModel;
using Finetuner.Models;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.BondDeletion;
using Finetuner.ViewModels.Adapters;
using Xamarin.Forms;
using Finetuner.Extensions;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.Utils;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Finetuner.Services.PlatformInfo;
using System.IO;
using Finetuner.Resource;
using System.Linq;
using Arendi.BleLibrary;
using Newtonsoft.Json;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.BondDeletion
{
    /// <summary>
    /// One row of the cover list. Everything except IsSelected is fixed at construction, and
    /// IsSelected is changed only by BondingDeletionViewModel.
    /// </summary>
    public class BondedMfiCoverViewModel : BaseDataObject
    {
        /// <summary>
        /// The identifier that is passed to DeleteBondAsync when this row is the selected one.
        /// </summary>
        public Uuid Uuid { get; }
        public string Icon { get; }
        public string Name { get; }
        public Side Side { get; }
        
        /// <summary>
        /// Raised through SetObservableProperty, so the row's appearance follows the selection
        /// state.
        /// </summary>
        private bool isSelected = false;
        public bool IsSelected
        {
            get => isSelected;
            set => SetObservableProperty(ref isSelected, value);
        }

        public BondedMfiCoverViewModel(Uuid uuid, string name, Side side)
        {
            this.Uuid = uuid;
            this.Name = name;
            this.Side = side;
            // The processor type is always Opus3, so only the side decides which icon is mapped.
            this.Icon = ProcessorIconMapper.MapToIcon(ProcessorType.Opus3, side);
        }
    }
    
    public class BondingDeletionViewModel : BaseViewModel
    {
        private readonly INavigation navigation;
        private readonly IModalNavigation modalNavigation;
        private readonly IDialog dialog;
        private readonly IMfiConnectedDevices mfiConnectedDevices;
        private readonly IBondDeletionService bondDeletionService;
        private readonly IPlatformInfo platformInfo;
        private readonly IAnalyticsService analyticsService;
        /// <summary>
        /// Used for errors while listing covers. It adds no-devices and IOException entries on top
        /// of the common Bluetooth LE mappings.
        /// </summary>
        private readonly ExceptionErrorMapper readingErrorMapper;
        /// <summary>
        /// Used only for DeleteBondAsync failures. It shares the no-devices entry but reports IO
        /// failures with the generic error title.
        /// </summary>
        private readonly ExceptionErrorMapper writingErrorMapper;
        
        /// <summary>
        /// Starts as Continue. ShowError switches it to Try again, and ResetError switches it back.
        /// </summary>
        private string primaryText = AppResource.General_Continue_btn;
        public string PrimaryText
        {
            get => primaryText;
            set => SetProperty(ref primaryText, value);
        }
        
        public Command PrimaryCommand { get; }
        public Command SecondaryCommand { get; }
        public Command<BondedMfiCoverViewModel> BondedMfiCoverPressedCommand { get; }
        public ObservableCollection<BondedMfiCoverViewModel> BondedMfiCovers { get; } = new ObservableCollection<BondedMfiCoverViewModel>();
        /// <summary>
        /// Set to null on every reload and filled either automatically, when exactly one cover is
        /// found, or by tapping a row. OnPrimaryCommand uses null to choose between reloading and
        /// deleting.
        /// </summary>
        public BondedMfiCoverViewModel SelectedMfiCover { get; private set; }
        
        private bool errorOccured = false;
        public bool ErrorOccured
        {
            get => errorOccured;
            set => SetProperty(ref errorOccured, value);
        }
        
        private string errorTitle;
        public string ErrorTitle
        {
            get => errorTitle;
            set => SetProperty(ref errorTitle, value);
        }
        
        private string errorMessage;
        public string ErrorMessage
        {
            get => errorMessage;
            set => SetProperty(ref errorMessage, value);
        }
        
        /// <summary>
        /// canExecute gates all three commands, and canPrimaryExecute gates only the primary
        /// command, so the primary button needs both flags to be true.
        /// </summary>
        private bool canExecute = false;
        private bool canPrimaryExecute = false;
        
        public BondingDeletionViewModel(
            IAnalyticsService analyticsService,
            INavigation navigation,
            IModalNavigation modalNavigation,
            IDialog dialog,
            IMfiConnectedDevices mfiConnectedDevices,
            IBondDeletionService bondDeletionService,
            IPlatformInfo platformInfo
        )
        {
            this.navigation = navigation;
            this.modalNavigation = modalNavigation;
            this.dialog = dialog;
            this.mfiConnectedDevices = mfiConnectedDevices;
            this.bondDeletionService = bondDeletionService;
            this.platformInfo = platformInfo;
            this.analyticsService = analyticsService;

            // Enabled only while no operation runs and either a cover is selected or an error
            // offers a retry.
            PrimaryCommand = new Command(
                async _ => await OnPrimaryCommand(),
                a => canExecute && canPrimaryExecute
            );

            SecondaryCommand = new Command(
                async _ => await OnSecondaryCommand(),
                a => canExecute
            );

            BondedMfiCoverPressedCommand = new Command<BondedMfiCoverViewModel>(
                async d => await OnBondedMfiCoverPressedCommand(d),
                a => canExecute
            );

            readingErrorMapper = ExceptionErrorMapperBuilder.New(CommonExceptionErrorMappers.BluetoothLeMapper)
                .AddExceptionHandler(
                    typeof(NoDevicesFoundException),
                    AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevices_title,
                    AppResource.ConnectivityOptions_AudioStream_Reset_Error_dialog
                )
                .AddExceptionHandler(
                    typeof(IOException),
                    AppResource.ConnectivityOptions_AudioStream_Configuration_ReadingFailed_title,
                    platformInfo.ReturnForPlatform(AppResource.ConnectivityOptions_AudioStream_Configuration_ReadingFailed_error, AppResource.ConnectivityOptions_AudioStream_Configuration_ReadingFailed_error)
                ).Build();

            writingErrorMapper =  ExceptionErrorMapperBuilder.New(CommonExceptionErrorMappers.BluetoothLeMapper)
                .AddExceptionHandler(
                    typeof(NoDevicesFoundException),
                    AppResource.ConnectivityOptions_AudioStream_Configuration_NoDevices_title,
                    AppResource.ConnectivityOptions_AudioStream_Reset_Error_dialog
                )
                .AddExceptionHandler(
                    typeof(IOException),
                    AppResource.General_Error_error,
                    AppResource.ConnectivityOptions_AudioStream_Reset_Error_dialog
                ).Build();
            
            analyticsService.TrackEvent("MFiCoverResetScreenOpened");
            // Starts busy, so the page shows loading until LoadAsync has finished.
            IsBusy = true;
        }

        /// <summary>
        /// The CanExecute callbacks read the field, so ChangeCanExecute has to be raised after
        /// writing it; otherwise the buttons keep their old state.
        /// </summary>
        private void ChangeCanExecute(bool canExecute)
        {
            this.canExecute = canExecute;
            PrimaryCommand.ChangeCanExecute();
            SecondaryCommand.ChangeCanExecute();
        }

        private void ChangeCanPrimaryExecute(bool canExecute)
        {
            this.canPrimaryExecute = canExecute;
            PrimaryCommand.ChangeCanExecute();
        }

        /// <summary>
        /// Disables everything, lists the covers and then re-enables the commands. Without hearing
        /// aid support it shows the not-supported error and leaves the primary button disabled, so
        /// only the secondary command is usable. On a read failure the primary button is enabled as
        /// a retry, which works because a failed reload leaves SelectedMfiCover null.
        /// </summary>
        public override async Task LoadAsync(object parameter = null)
        {
            IsBusy = true;
            ChangeCanExecute(false);
            ChangeCanPrimaryExecute(false);

            if (!platformInfo.SupportsHearingAids)
            {
                ShowError(AppResource.General_Android_NotSupported_title, AppResource.General_Android_NotSupported_QAndHigher_txt);
                ChangeCanExecute(true);
                IsBusy = false;
                return;
            }
            
            try
            {
                await ReloadMfiCovers();
                ResetError();
            } 
            catch (Exception e)
            {
                readingErrorMapper.Map(e, ShowError);
                ChangeCanPrimaryExecute(true);
            }
            
            IsBusy = false;
            ChangeCanExecute(true);
        }

        /// <summary>
        /// With no selection this is the retry path; otherwise it confirms and then deletes the
        /// selected bond.
        /// </summary>
        private async Task OnPrimaryCommand()
        {
            IsBusy = true;
            ChangeCanExecute(false);
            if(SelectedMfiCover == null)
            {
                try
                {
                    await ReloadMfiCovers();
                }
                catch (Exception e)
                {
                    await Task.Delay(500);
                    readingErrorMapper.Map(e, out string errorTitle, out string errorMessage);

                    // Adapter and no-devices errors go to the inline error area. Every other
                    // exception is shown in a modal dialog and leaves the inline error state as it
                    // was.
                    switch (e)
                    {
                        case BluetoothLeAdapterException _:
                        case NoDevicesFoundException _:
                            ShowError(errorTitle, errorMessage);
                            break;
                        default:
                            await dialog.DisplayDialog("error.png", errorTitle, errorMessage,
                                AppResource.General_OK_btn);
                            break;
                    }

                    // The primary button stays enabled so the user can retry the reload.
                    ChangeCanPrimaryExecute(true);
                    ChangeCanExecute(true);
                    IsBusy = false;
                    return;
                }
                // A successful reload clears the inline error. If exactly one cover was found it
                // is already selected and the next press deletes it; otherwise the user has to tap
                // a row first.
                ResetError();
                await Task.Delay(500);
                IsBusy = false;
                ChangeCanExecute(true);
                return;
            }

            // When the dialog returns false, the page goes back to idle without deleting anything.
            var result = await dialog.DisplayDialog("", AppResource.ConnectivityOptions_AudioStream_Reset_ConfirmReset_title,
                AppResource.ConnectivityOptions_AudioStream_Reset_ConfirmReset_txt,
                AppResource.General_Cancel_btn, AppResource.General_OK_btn);
            if(!result)
            {
                IsBusy = false;
                ChangeCanExecute(true);
                return;
            }

            try
            {
                // SelectedMfiCover cannot be null here, because the null case returned above.
                await bondDeletionService.DeleteBondAsync(SelectedMfiCover.Uuid, 1500);
            } 
            catch (Exception e)
            {
                // Delete failures always use a dialog and never the inline error. The selection is
                // kept, so the user can press again.
                writingErrorMapper.Map(e, out string errorTitle, out string errorMessage);
                await dialog.DisplayDialog("error.png", errorTitle, errorMessage, AppResource.General_OK_btn);
                IsBusy = false;
                ChangeCanExecute(true);
                return;
            }

            // On success the modal is closed without re-enabling the commands, so no second press
            // can start while the page closes.
            analyticsService.TrackEvent("MFiCoverResetSuccessful");
            await dialog.DisplayDialog("success.png", AppResource.General_Success_dialog, AppResource.ConnectivityOptions_AudioStream_Reset_Success_dialog, AppResource.General_OK_btn);
            await modalNavigation.PopAsync();
        }

        private async Task OnSecondaryCommand()
        {
            // The commands are disabled before popping, so a second tap cannot pop the modal
            // twice.
            ChangeCanExecute(false);
            await modalNavigation.PopAsync();
        }

        /// <summary>
        /// Tapping the row that is already selected does nothing. Tapping another row clears the
        /// old flag first, so at most one row is selected. Tapping never clears the selection.
        /// </summary>
        private Task OnBondedMfiCoverPressedCommand(BondedMfiCoverViewModel bondedMfiCover)
        {
            if (bondedMfiCover.IsSelected) return Task.CompletedTask;

            if (SelectedMfiCover != null)
            {
                SelectedMfiCover.IsSelected = false;
            }
            
            SelectedMfiCover = bondedMfiCover;
            SelectedMfiCover.IsSelected = true;
            
            ChangeCanPrimaryExecute(true);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Clears the list and the selection first, so a failed call leaves an empty list with
        /// nothing selected. Throws NoDevicesFoundException when nothing came back or every device
        /// was skipped, and callers handle it like any other read error.
        /// </summary>
        private async Task ReloadMfiCovers()
        {
            BondedMfiCovers.Clear();
            SelectedMfiCover = null;
            // 5000 is passed to the device query as its limit.
            var deviceInfo = await mfiConnectedDevices.GetConnectedMfiDevices(5000);
            foreach (var conDevice in deviceInfo)
            {
                if (conDevice.DeviceName == "DRADEDOR Hearing Device")
                {
                    //device is not set by user
                    continue;
                }

                var bondedMfiCoverHolder = new BondedMfiCoverViewModel(conDevice.Uuid, conDevice.DeviceName, conDevice.Side);
                BondedMfiCovers.Add(bondedMfiCoverHolder);
            }

            if (BondedMfiCovers.IsEmpty())
            {
                throw new NoDevicesFoundException();
            }

            // Example: one named cover found means it is preselected and the primary button is
            // enabled; two found means the user must tap one.
            if (BondedMfiCovers.Count() == 1)
            {
                SelectedMfiCover = BondedMfiCovers.First();
                SelectedMfiCover.IsSelected = true;
                ChangeCanPrimaryExecute(true);
            }
            else
            {
                SelectedMfiCover = null;
            }
        }

        /// <summary>
        /// Shows the inline error and turns the primary button into a retry button.
        /// </summary>
        private void ShowError(string title, string message)
        {
            ErrorOccured = true;
            ErrorTitle = title;
            ErrorMessage = message;
            PrimaryText = AppResource.General_TryAgain_btn;
        }

        private void ResetError()
        {
            ErrorOccured = false;
            PrimaryText = AppResource.General_Continue_btn;
        }
    }
}
