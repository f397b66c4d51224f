using System.Linq;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Legacy = Dradedor.Legacy.Core.Hardware.Processors.Asp2.EepromConstants;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.DataLogging
{
    public partial class Opus4DatalogSegmentManager
    {
        /// <summary>Per setting slot: true when either copy of the slot parsed.</summary>
        public bool[] DataLoggingSwitchableSettingsValid =>
            this._firstSwitchableStructValid.Zip(this._secondSwitchableStructValid, (first, second) => first || second).ToArray();

        /// <summary>
        /// Writes fresh switchable records and setting slots to both copies, setting each validity
        /// flag from its own write; true only if every write succeeded.
        /// </summary>
        private bool ResetSwitchableSegments()
        {
            this.DataLoggingSwitchable = new DataLoggingSwitchableParameterSet();
            this.firstStructValid = this.WriteStructToEeprom(this.DataLoggingSwitchable, EepromConstants.DataLoggingSwitchableAddress);
            this.secondStructValid = this.WriteStructToEeprom(this.DataLoggingSwitchable, EepromConstants.DataLoggingSwitchableMirrorAddress);
            var success = this.firstStructValid && this.secondStructValid;
            for (int i = 0; i < this.DataLoggingSwitchableSetting.Length; i++)
            {
                this._dataLoggingSwitchableSetting[i] = new DataLoggingSwitchableSettingParameterSet();
                this._firstSwitchableStructValid[i] = this.WriteStructToEeprom(this._dataLoggingSwitchableSetting[i], EepromConstants.DataLoggingSwitchableSettingAddress[i]);
                this._secondSwitchableStructValid[i] = this.WriteStructToEeprom(this._dataLoggingSwitchableSetting[i], EepromConstants.DataLoggingSwitchableSettingAddressMirror[i]);
                success = success && this._firstSwitchableStructValid[i] && this._secondSwitchableStructValid[i];
            }

            return success;
        }

        /// <summary>The data logging addresses of the ASP2 EEPROM, under the names this manager uses.</summary>
        private static class EepromConstants
        {
            public const int DataLoggingSystemEepromAddress = Legacy.DataLoggingEepromAddress;
            public const int DataLoggingAlwaysAddress = Legacy.DataLoggingAlwaysAddress;
            public const int DataLoggingAlwaysMirrorAddress = Legacy.DataLoggingAlwaysAddressMirror;
            public const int DataLoggingSwitchableAddress = Legacy.DataLoggingSwitchableAddress;
            public const int DataLoggingSwitchableMirrorAddress = Legacy.DataLoggingSwitchableAddressMirror;
            public static readonly System.Collections.Generic.IReadOnlyList<int> DataLoggingSwitchableSettingAddress = Legacy.DataLoggingSwitchableSettingAddress;
            public static readonly System.Collections.Generic.IReadOnlyList<int> DataLoggingSwitchableSettingAddressMirror = Legacy.DataLoggingSwitchableSettingAddressMirror;

            /// <summary>From the lowest record (switchable, 0x1F200) to the end of the 128 KB half (0x20000).</summary>
            public const int MemoryRangeAddress_DataLogging = Legacy.DataLoggingSwitchableAddress;
            public const int MemoryRangeSize_DataLogging = 0x20000 - MemoryRangeAddress_DataLogging;
        }
    }
}
