/*
 * View model for a Button3 device row. The constructor builds the description from name,
 * commercial name and side, and for a device behind a wireless relay it sets the status from the
 * snapshot right away. Otherwise LoadAsync fetches the battery from
 * IButton3BatteryInformationService and fills the text, color and icon. On failure it fills the
 * troubleshoot fields through the Button3 error mapper instead.
 */
using Finetuner.Configuration.CommunicationInterface;
using Finetuner.Resource;
using Finetuner.Utils;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Button3
{
    public class Button3ViewModel : ProcessorDeviceViewModel
    {
        private readonly string serialNumber;
        private readonly CommunicationInterface currentCommunicationInterface;
        private readonly IButton3BatteryInformationService button3BatteryInformationService;

        #region Properties

        private string description;
        public string Description
        {
            get => description;
            set => SetObservableProperty(ref description, value);
        }

        private string batteryAndRemainingTime;
        public string BatteryAndRemainingTime
        {
            get => batteryAndRemainingTime;
            set => SetObservableProperty(ref batteryAndRemainingTime, value);
        }

        private Color batteryColor;
        public Color BatteryColor
        {
            get => batteryColor;
            set => SetObservableProperty(ref batteryColor, value);
        }

        #endregion

        /// <summary>
        /// Shared static mapper that adds Button3BatteryReadException to the medical-device
        /// defaults.
        /// </summary>
        private readonly ExceptionErrorMapper exceptionErrorMapper = Button3ExceptionErrorMapper.Instance;

        public Button3ViewModel(
            string descriptor,
            string serialNumber,
            string name,
            string commercialName,
            string icon,
            Side side,
            ProcessorSnapshot processorSnapshot,
            CommunicationInterface currentCommunicationInterface,
            IButton3BatteryInformationService button3BatteryInformationService,
            bool shouldProcessorShowTroubleshootMessage) : base(descriptor, name, commercialName, icon, side, processorSnapshot, shouldProcessorShowTroubleshootMessage)
        {
            this.serialNumber = serialNumber;
            this.currentCommunicationInterface = currentCommunicationInterface;
            this.button3BatteryInformationService = button3BatteryInformationService;

            HandleProcessorName();

            // Behind a wireless relay the battery comes only from the snapshot, and LoadAsync
            // returns early for this interface, so this is the only place that sets this row's
            // status.
            if(currentCommunicationInterface == CommunicationInterface.WirelessRelay)
            {
                HandleProcessorBatteryForCommunicationInterfaceWirelessRelay();
            }
        }

        private void HandleProcessorName()
        {
            // Only Name is trimmed. A name that equals the commercial name apart from surrounding
            // spaces gives just the side text; any other name gives the commercial name, a comma
            // and the side.
            if (Name.Trim() == CommercialName)
                Description = DisplaySide;
            else
                Description = CommercialName + ", " + DisplaySide;
        }

        private void HandleProcessorBatteryForCommunicationInterfaceWirelessRelay()
        {
            if (ProcessorSnapshot.IsConnected)
            {
                // Above 15 percent no icon is set, so StatusIcon keeps its prior value, which is
                // null on a fresh instance.
                if (ProcessorSnapshot.BatteryPercentage > 15)
                    return;

                StatusIcon = BatteryLevelToImage.ToImage(ProcessorSnapshot.BatteryPercentage);
            }

            else
            {
                // The troubleshoot message is optional, but every disconnected device gets the
                // error icon.
                if (ShouldProcessorShowTroubleshootMessage)
                {
                    TroubleshootTitle = AppResource.RemoteControl_CurrentDevice_ConnectionLost_title;
                    TroubleshootSubtitle = AppResource.RemoteControl_CurrentDevice_ConnectionLost_error;
                    IsTroubleshootVisible = true;
                }

                StatusIcon = "error.png";
            }
        }

        public override async Task LoadAsync(CancellationToken cancellationToken = default)
        {
            if (currentCommunicationInterface == CommunicationInterface.WirelessRelay)
                return;

            IsBusy = true;
            // Reload is off while a read runs; only a Button3BatteryReadException turns it back
            // on.
            IsReloadable = false;

            try
            {
                Button3BatteryInformation batteryInformation = await button3BatteryInformationService.Get(Descriptor, serialNumber, cancellationToken);

                // While charging, only the percentage is shown, e.g. "45%"; otherwise the
                // localized sentence with remaining time is shown.
                BatteryAndRemainingTime = batteryInformation.IsCharging ? batteryInformation.ToPercentage() : batteryInformation.ToTranslatedString();
                BatteryColor = Button3BatteryLevelToColor.ToColor(batteryInformation.BatteryPercentage);
                StatusIcon = Button3BatteryToImage.ToImage(batteryInformation.BatteryPercentage);
                IsTroubleshootVisible = false;
            }
            catch (Button3BatteryReadException e)
            {
                SetTroubleshootFromException(e);
                // Only read failures are reloadable. Descriptor or bonding errors from the service
                // reach the general catch below and leave IsReloadable false.
                IsReloadable = true;
            }
            catch (Exception e)
            {
                SetTroubleshootFromException(e);
            }

            // Both catches fall through to here, so IsBusy is cleared after a success and after a
            // handled failure.
            IsBusy = false;
        }

        /// <summary>
        /// Common failure path: it shows the mapped title and subtitle, switches to the error icon
        /// and clears the battery text so no earlier reading stays on screen.
        /// </summary>
        private void SetTroubleshootFromException(Exception e)
        {
            exceptionErrorMapper.Map(e, out var title, out var subtitle);

            TroubleshootTitle = title;
            TroubleshootSubtitle = subtitle;
            IsTroubleshootVisible = true;

            StatusIcon = "error.png";
            BatteryAndRemainingTime = null;
        }
    }
}
