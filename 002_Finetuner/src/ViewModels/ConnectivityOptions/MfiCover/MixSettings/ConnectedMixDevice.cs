/*
 * Holds one connected device for the mix settings list. Its Uuid, display name, localized side
 * label and icon are all fixed at construction. Its MixEnabled flag raises change notification
 * through SetObservableProperty, so the bound switch follows each toggle.
 */
using Arendi.BleLibrary;
using Finetuner.Models;
using Finetuner.Resource;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover;
using System;
using Xamarin.Forms;

namespace Finetuner.ViewModels.ConnectivityOptions.MfiCover.MixSettings
{
    public class ConnectedMixDevice : BaseDataObject
    {
        public Uuid Uuid { get; }

        public string Name { get; }

        public string SideString { get; }

        public ImageSource Icon { get; }

        public bool MixEnabled
        {
            get => mixEnabled;
            set => SetObservableProperty(ref mixEnabled, value);
        }

        private bool mixEnabled = false;


        public ConnectedMixDevice(Uuid uuid, string name, Side side, bool mixEnabled)
        {
            Uuid = uuid;
            Name = name;
            SideString = GetSideString(side);
            Icon = GetIcon(side);
            MixEnabled = mixEnabled;
        }

        /// <summary>
        /// Only Left and Right are mapped; any other Side value throws, so the constructor fails
        /// for such a device.
        /// </summary>
        private string GetSideString(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    return AppResource.General_Side_Left_txt;
                case Side.Right:
                    return AppResource.General_Side_Right_txt;
                default:
                    throw new Exception($"Side {side} not supported.");
            }
        }

        private ImageSource GetIcon(Side side)
        {
            // The icon is looked up for ProcessorType.Opus3 in every case; only the side changes
            // the result.
            return ImageSource.FromFile(ProcessorIconMapper.MapToIcon(ProcessorType.Opus3, side));
        }
    }
}
