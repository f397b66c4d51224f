/*
 * Orders a user's medical devices for display so that a left processor comes first, a wireless
 * relay sits in the middle and a right processor comes last. For example, sorting [right, left,
 * relay] gives [left, relay, right].
 */
using System.Collections.Generic;
using Finetuner.Models;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail
{
    public class MedicalDeviceTypeComparer : IComparer<MedicalDevice>
    {
        public int Compare(MedicalDevice x, MedicalDevice y)
        {
            // Relay before a right processor.
            if (WirelessProcessorHandling(x, y, Side.Right))
            {
                return -1;
            }
            else if (WirelessProcessorHandling(y, x, Side.Right))
            {
                return 1;
            }
            else if (WirelessProcessorHandling(x, y, Side.Left))
            {
                return 1;
            }
            else if (WirelessProcessorHandling(y, x, Side.Left))
            {
                return -1;
            }
            else if (x.Type == MedicalDeviceType.Device && x.Side == Side.Left)
            {
                return -1;
            }
            else if (x.Type == MedicalDeviceType.Device && x.Side == Side.Right)
            {
                return 1;
            }

            return 0;
        }

        private bool WirelessProcessorHandling(MedicalDevice x, MedicalDevice y, Side side)
            => x.Type == MedicalDeviceType.WirelessRelay && y.Type == MedicalDeviceType.Device && y.Side == side;
    }
}
