/*
 * Holds the display state of one device: identifier, type, side, name, icon, connection state,
 * battery level and whether the battery is shown. Each setter passes the new value through the
 * base class's SetField, so any change handling lives there. The class has no logic of its own.
 * Whatever fills these properties and whatever reads them sit outside it.
 */
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Finetuner.ViewModels.Remote_Control
{
    public class DeviceModel : BaseModel
    {
        private long id;

        private Side side;
        private DeviceType deviceType;
        private string name;
        private string icon;
        private ConnectionState state;
        private double batteryLevel;
        /// <summary>
        /// Battery display starts switched on and stays on until something sets ShowBattery to
        /// false.
        /// </summary>
        private bool showBattery = true;

        public long Id
        {
            get => id;
            set => SetField(ref id, value);
        }

        public DeviceType DeviceType
        {
            get => deviceType;
            set => SetField(ref deviceType, value);
        }

        public Side Side
        {
            get => side;
            set => SetField(ref side, value);
        }

        public string Name
        {
            get => name;
            set => SetField(ref name, value);
        }
        public string Icon
        {
            get => icon;
            set => SetField(ref icon, value);
        }

        public ConnectionState State
        {
            get => state;
            set => SetField(ref state, value);
        }

        public double BatteryLevel
        {
            get => batteryLevel;
            set => SetField(ref batteryLevel, value);
        }

        public bool ShowBattery
        {
            get => showBattery;
            set => SetField(ref showBattery, value);
        }
    }
}
