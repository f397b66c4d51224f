/*
 * Asks which ear or ears an MFi cover should be configured for; this is the selection step of the
 * configuration wizard. The left and right commands toggle independent flags, and the next command
 * is enabled only while at least one of them is set. Next wraps the choice in an
 * MfiCoverSelectionResult and passes it to a new MfiCoverReadingViewModel, which gets a device
 * finder built on the same Bluetooth LE instance, then pushes that view model's page. canExecute
 * gates all four commands, while canNextExecute gates only the next command.
 */
using Xamarin.Forms;
using Finetuner.ViewModels.Adapters;
using Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using Finetuner.Views.ConnectivityOptions.MfiCover.ConfigurationWizard;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Finetuner.Services.PlatformInfo;
using Finetuner.Resource;
using INavigation = Finetuner.ViewModels.Adapters.INavigation;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.ConfigurationWizard
{
    public class MfiCoverSelectionViewModel : BaseViewModel
    {
        private readonly IAnalyticsService analyticsService;
        private readonly IModalNavigation modalNavigation;
        private readonly INavigation navigation;
        private readonly IDialog dialog;
        private readonly IBluetoothLe bluetoothLe;
        private readonly IPlatformInfo platformInfo;

        public Command NextCommand { get; }
        public Command CancelCommand { get; }

        public Command LeftCommand { get; }

        public bool IsLeftSelected {
            get => isLeftSelected;
            private set => SetProperty(ref isLeftSelected, value);
        }

        public Command RightCommand { get; }

        public bool IsRightSelected {
            get => isRightSelected;
            private set => SetProperty(ref isRightSelected, value);
        }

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

        private string errorSubtitle;

        public string ErrorSubtitle
        {
            get => errorSubtitle;
            set => SetProperty(ref errorSubtitle, value);
        }

        /// <summary>
        /// Starts true, so Left, Right and Cancel work right after construction, while Next waits
        /// until a side is chosen.
        /// </summary>
        private bool canExecute = true;
        private bool canNextExecute = false;
        private bool isLeftSelected = false;
        private bool isRightSelected = false;
        private bool errorOccured = false;

        public MfiCoverSelectionViewModel(
            IAnalyticsService analyticsService,
            IModalNavigation modalNavigation,
            INavigation navigation,
            IDialog dialog,
            IBluetoothLe bluetoothLe,
            IPlatformInfo platformInfo)
        {
            this.analyticsService = analyticsService;
            this.modalNavigation = modalNavigation;
            this.navigation = navigation;
            this.dialog = dialog;
            this.bluetoothLe = bluetoothLe;
            this.platformInfo = platformInfo;

            NextCommand = new Command(async () => await OnNextCommand(), () => canExecute && canNextExecute);
            CancelCommand = new Command(async () => await OnCancelCommand(), () => canExecute);
            LeftCommand = new Command(OnLeftCommand, () => canExecute);
            RightCommand = new Command(OnRightCommand, () => canExecute);

            // Without hearing aid support the error is shown and Next stays disabled. Left, Right
            // and Cancel stay enabled, and no screen-opened event is tracked.
            if (!platformInfo.SupportsHearingAids)
            {
                ShowError(AppResource.General_Android_NotSupported_title, AppResource.General_Android_NotSupported_QAndHigher_txt);
                ChangeCanExecute(true);
                ChangeCanNextExecute(false);
                IsBusy = false;
            } else
            {
                analyticsService.TrackEvent("MFiCoverConfigurationScreenOpened");
            }
        }

        private void ChangeCanExecute(bool value)
        {
            canExecute = value;
            NextCommand.ChangeCanExecute();
            CancelCommand.ChangeCanExecute();
            LeftCommand.ChangeCanExecute();
            RightCommand.ChangeCanExecute();
        }

        private void ChangeCanNextExecute(bool value)
        {
            canNextExecute = value;
            NextCommand.ChangeCanExecute();
        }

        private void ShowError(string title, string subtitle)
        {
            ErrorOccured = true;
            ErrorTitle = title;
            ErrorSubtitle = subtitle;
        }

        private void HideError()
        {
            ErrorOccured = false;
        }

        private async Task OnNextCommand()
        {
            // Disables every command during navigation, so a double tap cannot push the reading
            // page twice.
            ChangeCanExecute(false);

            // Repeats the check that gates the button, so executing the command with nothing
            // selected returns without navigating.
            if (!IsLeftSelected && !IsRightSelected)
            {
                ChangeCanExecute(true);
                return;
            }

            var selectionResult = new MfiCoverSelectionResult(isLeftSelected, isRightSelected);
            // A new device finder is created for each push, and it shares bluetoothLe with the
            // reading view model.
            var viewModel = new MfiCoverReadingViewModel(analyticsService, modalNavigation, navigation, dialog, new MfiCoverDeviceFinder(bluetoothLe), bluetoothLe, new MfiCoverSetupPageCreator(), platformInfo, selectionResult);
            var page = new MfiCoverReadingPage(viewModel);

            await navigation.PushAsync(page, true);
            // Re-enabled after the push, so the page is usable again with the same selection when
            // the user navigates back.
            ChangeCanExecute(true);
        }

        private async Task OnCancelCommand()
        {
            ChangeCanExecute(false);
            await modalNavigation.PopAsync();
        }

        /// <summary>
        /// Each side toggles. Example: pressing left twice leaves neither side set, and Next
        /// becomes disabled again.
        /// </summary>
        private void OnLeftCommand() {
            IsLeftSelected = !IsLeftSelected;
            CheckAndDisableNextButton();
        }

        private void OnRightCommand() {
            IsRightSelected = !IsRightSelected;
            CheckAndDisableNextButton();
        }

        /// <summary>
        /// Recomputes whether Next is enabled from both toggles after every change.
        /// </summary>
        private void CheckAndDisableNextButton(){
            ChangeCanNextExecute(IsLeftSelected || IsRightSelected);
        }
    }
}
