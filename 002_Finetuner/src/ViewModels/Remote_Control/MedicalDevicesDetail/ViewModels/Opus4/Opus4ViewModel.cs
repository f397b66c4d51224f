/*
 * View model for an Opus4 processor row, fully initialized by its constructor. It derives the
 * description from name, commercial name and side. It then shows a battery icon only at 15 percent
 * or below, or, when disconnected, the error icon and optionally the connection-lost texts.
 */
using System;
using Finetuner.Resource;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.ViewModels.Opus4
{
    public class Opus4ViewModel : ProcessorDeviceViewModel
    {
        /// <summary>
        /// Assigned once during construction and raises no change notification.
        /// </summary>
        public string Description { get; protected set; }


        public Opus4ViewModel(string descriptor, string name, string commercialName, string icon, Side side, ProcessorSnapshot processorSnapshot, bool shouldProcessorShowTroubleshootMessage) : base(descriptor, name, commercialName, icon, side, processorSnapshot, shouldProcessorShowTroubleshootMessage)
        {
            HandleProcessorDescription();
            HandleProcessorBattery();
        }

        private void HandleProcessorDescription()
        {
            // A trimmed Name equal to CommercialName yields just the side, otherwise
            // "CommercialName, side".
            if (Name.Trim() == CommercialName)
                Description = DisplaySide;

            else
                Description = CommercialName + ", " + DisplaySide;
        }

        private void HandleProcessorBattery()
        {
            if (ProcessorSnapshot.IsConnected)
            {
                // Above 15 percent StatusIcon stays unset, which is null on a new instance.
                if (ProcessorSnapshot.BatteryPercentage > 15)
                    return;

                StatusIcon = BatteryLevelToImage.ToImage(ProcessorSnapshot.BatteryPercentage);
            }

            else
            {
                // Whether the message shows depends on the flag; the error icon is set in every
                // disconnected case.
                if (ShouldProcessorShowTroubleshootMessage)
                {
                    IsTroubleshootVisible = true;
                    TroubleshootTitle = AppResource.RemoteControl_CurrentDevice_ConnectionLost_title;
                    TroubleshootSubtitle = AppResource.RemoteControl_CurrentDevice_ConnectionLost_error;
                }

                StatusIcon = "error.png";
            }
        }
    }
}
