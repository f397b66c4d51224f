/*
 * View model for a wireless relay row, set up entirely in the constructor from a snapshot. A
 * connected relay shows its raw percentage and a battery icon; a disconnected one shows the
 * connection-lost message and the error icon.
 */
using Finetuner.Resource;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.WirelessRelay
{
    public class WirelessRelayViewModel : MedicalDeviceViewModel
    {

        public string BatteryPercentageDisplay { get; private set; }

        public WirelessRelayViewModel(string descriptor, string name, string commercialName, string icon, WirelessRelaySnapshot wirelessRelaySnapshot) : base(descriptor, name, commercialName, icon)
        {
            if(wirelessRelaySnapshot.Connected)
            {
                // The raw, unbucketed value is shown, e.g. 73 gives "73%"; it stays null when the
                // relay is disconnected.
                BatteryPercentageDisplay = $"{wirelessRelaySnapshot?.BatteryPercentage}%";
                StatusIcon = BatteryLevelToImage.ToImage(wirelessRelaySnapshot.BatteryPercentage);
            }

            else
            {
                TroubleshootTitle = AppResource.RemoteControl_CurrentDevice_ConnectionLost_title;
                TroubleshootSubtitle = AppResource.RemoteControl_CurrentDevice_ConnectionLost_error;
                IsTroubleshootVisible = true;
                StatusIcon = "error.png";
            }
        }
    }
}
