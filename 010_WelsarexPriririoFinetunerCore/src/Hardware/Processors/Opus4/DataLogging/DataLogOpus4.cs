/*
 * Holds one processor's data-log snapshot and builds it from raw parameter sets read from the
 * device. CreateDataLogOpus4 is the entry point. It fills a new instance from the EEPROM, always
 * and switchable sets in a fixed order, and returns early when the EEPROM set is invalid or
 * logging is disabled. It records a CRC error flag for each set that fails validation. Per-program
 * data lands in ProgramLogs as one ProgramLogOpus4 per enabled program, and the usage totals are
 * summed from that list on every read. The copy constructor builds new PowerEstimation and
 * ProgramLogOpus4 objects rather than sharing the source's.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.DataLogging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Dradedor.Core.Hardware;
    using Dradedor.Core.Utility.Common;
    using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

    public class DataLogOpus4
    {
        /// <summary>
        /// Eight-minute interval exposed publicly; LongTermAverageProgramCalculator declares its
        /// own private constant with the same value rather than reading this one.
        /// </summary>
        public const int LoggingIntervalMinutes = 8;

        /// <summary>
        /// Defaults to the construction time; CreateDataLogOpus4 and the copy constructor both
        /// overwrite it with the supplied value.
        /// </summary>
        private DateTime _dataLoggingReadTimeStamp;
        /// <summary>
        /// Stays DateTime.MinValue until a caller supplies a timestamp.
        /// </summary>
        private DateTime _configurationCreationTimeStamp;
        private bool _isLoggingEnabled;
        /// <summary>
        /// Set when the EEPROM parameter set fails validation; in that case nothing beyond the
        /// timestamps and the logging flag is filled in.
        /// </summary>
        private bool _dataLogCrcError;
        /// <summary>
        /// The always and switchable CRC flags are only set once CreateDataLogOpus4 gets past its
        /// earlier early returns, so a false value does not prove that the set was checked.
        /// </summary>
        private bool _datalogAlwaysCrcError;
        private bool _datalogSwitchableCrcError;
        /// <summary>
        /// Both error flags are read from the EEPROM set and stay false when that set is invalid.
        /// </summary>
        private bool _repairableErrorDetected;
        private bool _permanentErrorDetected;
        private int _processorOperatingTime;
        private int _numberOfBoots;
        /// <summary>
        /// One PowerEstimation per classification index; the array reference never changes and only
        /// a getter is exposed, so callers update the elements in place.
        /// </summary>
        private readonly PowerEstimation[] _longTermPowerEstimationSetting;
        private int _lastChargingState;
        private int _chargingCycles;
        private int _processorOperatingTimeSinceLastReset;
        private int _numberOfBootsSinceLastReset;
        private int _dlCoilStatePowerOff;
        private int _dlCoilStateCoilOn;
        private int _dlCoilStateCoilOff;
        private int _dlCoilStateReceivedDataNotDecoded;
        private int _dlCoilStateNoDataReceived;
        private int _dlCoilCoilOffEvents;
        /// <summary>
        /// Can be replaced through the setter, including with null; the usage totals below treat
        /// null as zero.
        /// </summary>
        private List<ProgramLogOpus4> _programLogs;

        /// <summary>
        /// Every PowerEstimation slot is created up front so that CreateDataLogOpus4 can assign Adc
        /// values straight away without null checks.
        /// </summary>
        public DataLogOpus4()
        {
            this._dataLoggingReadTimeStamp = DateTime.Now;
            this._configurationCreationTimeStamp = DateTime.MinValue;
            // The length is the numeric value of Noisy plus one, which gives each index from zero
            // through Noisy a slot.
            this._longTermPowerEstimationSetting = new PowerEstimation[(int)Opus4.Hardware.EnvironmentalClassification.Noisy + 1];
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.Quiet]= new PowerEstimation();
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.Moderate] = new PowerEstimation();
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.Speech] = new PowerEstimation();
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.Noisy] = new PowerEstimation();
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.SpeechInNoise] = new PowerEstimation();
            this._programLogs = new List<ProgramLogOpus4>();
        }

        /// <summary>
        /// Builds the same fresh state as the default constructor, then copies every value from
        /// data through the properties.
        /// </summary>
        public DataLogOpus4(DataLogOpus4 data)
        {
            // Overwritten further down by the source's read timestamp; set here only so that the
            // field starts with the same default as in the default constructor.
            this._dataLoggingReadTimeStamp = DateTime.Now;
            this._configurationCreationTimeStamp = DateTime.MinValue;
            this._longTermPowerEstimationSetting = new PowerEstimation[(int)Opus4.Hardware.EnvironmentalClassification.Noisy + 1];
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.Quiet] = new PowerEstimation();
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.Moderate] = new PowerEstimation();
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.Speech] = new PowerEstimation();
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.Noisy] = new PowerEstimation();
            this._longTermPowerEstimationSetting[(int)Opus4.Hardware.EnvironmentalClassification.SpeechInNoise] = new PowerEstimation();
            this._programLogs = new List<ProgramLogOpus4>();
            this.DataLoggingReadTimeStamp = data.DataLoggingReadTimeStamp;
            this.ConfigurationCreationTimeStamp = data.ConfigurationCreationTimeStamp;
            this.PermanentErrorDetected = data.PermanentErrorDetected;
            this.RepairableErrorDetected = data.RepairableErrorDetected;
            this.IsLoggingEnabled = data.IsLoggingEnabled;
            this.DataLogCrcError = data.DataLogCrcError;
            this.DatalogAlwaysCrcError = data.DatalogAlwaysCrcError;
            this.DatalogSwitchableCrcError = data.DatalogSwitchableCrcError;
            this.ProcessorOperatingTime = data.ProcessorOperatingTime;
            this.NumberOfBoots = data.NumberOfBoots;
            // Copies the four ADC values into this instance's own PowerEstimation objects instead
            // of taking the source's references, so later changes to either log do not affect the
            // other. Both arrays are built the same way, so their lengths match.
            for (int i = 0; i < this.LongTermPowerEstimationSetting.Length; i++)
            {
                this.LongTermPowerEstimationSetting[i].Adc0 = data.LongTermPowerEstimationSetting[i].Adc0;
                this.LongTermPowerEstimationSetting[i].Adc1 = data.LongTermPowerEstimationSetting[i].Adc1;
                this.LongTermPowerEstimationSetting[i].Adc2 = data.LongTermPowerEstimationSetting[i].Adc2;
                this.LongTermPowerEstimationSetting[i].Adc3 = data.LongTermPowerEstimationSetting[i].Adc3;
            }

            this.LastChargingState = data.LastChargingState;
            this.ChargingCycles = data.ChargingCycles;
            this.ProcessorOperatingTimeSinceLastReset = data.ProcessorOperatingTimeSinceLastReset;
            this.NumberOfBootsSinceLastReset = data.NumberOfBootsSinceLastReset;
            this.DlCoilStatePowerOff = data.DlCoilStatePowerOff;
            this.DlCoilStateCoilOn = data.DlCoilStateCoilOn;
            this.DlCoilStateCoilOff = data.DlCoilStateCoilOff;
            this.DlCoilStateReceivedDataNotDecoded = data.DlCoilStateReceivedDataNotDecoded;
            this.DlCoilStateNoDataReceived = data.DlCoilStateNoDataReceived;
            this.DlCoilCoilOffEvents = data.DlCoilCoilOffEvents;
            // Each source log goes through AddProgramLogs, which adds a newly constructed
            // ProgramLogOpus4 instead of the source object. The source's ProgramLogs must not be
            // null here, because ForEach is called on it directly.
            data.ProgramLogs.ForEach(this.AddProgramLogs);
        }

        //---Getter and Setter-------------------------------------------------------------------
        public DateTime DataLoggingReadTimeStamp
        {
            get
            {
                return this._dataLoggingReadTimeStamp;
            }

            set
            {
                this._dataLoggingReadTimeStamp = value;
            }
        }

        public DateTime ConfigurationCreationTimeStamp
        {
            get
            {
                return this._configurationCreationTimeStamp;
            }

            set
            {
                this._configurationCreationTimeStamp = value;
            }
        }

        public bool IsLoggingEnabled
        {
            get
            {
                return this._isLoggingEnabled;
            }

            set
            {
                this._isLoggingEnabled = value;
            }
        }

        public bool DataLogCrcError
        {
            get
            {
                return this._dataLogCrcError;
            }

            set
            {
                this._dataLogCrcError = value;
            }
        }

        public bool DatalogAlwaysCrcError
        {
            get
            {
                return this._datalogAlwaysCrcError;
            }

            set
            {
                this._datalogAlwaysCrcError = value;
            }
        }

        public bool DatalogSwitchableCrcError
        {
            get
            {
                return this._datalogSwitchableCrcError;
            }

            set
            {
                this._datalogSwitchableCrcError = value;
            }
        }

        public bool RepairableErrorDetected
        {
            get
            {
                return this._repairableErrorDetected;
            }

            set
            {
                this._repairableErrorDetected = value;
            }
        }

        public bool PermanentErrorDetected
        {
            get
            {
                return this._permanentErrorDetected;
            }

            set
            {
                this._permanentErrorDetected = value;
            }
        }

        public int ProcessorOperatingTime
        {
            get
            {
                return this._processorOperatingTime;
            }

            set
            {
                this._processorOperatingTime = value;
            }
        }

        public int NumberOfBoots
        {
            get
            {
                return this._numberOfBoots;
            }

            set
            {
                this._numberOfBoots = value;
            }
        }

        /// <summary>
        /// Read-only on purpose: the array itself is fixed, and only the Adc values of its elements
        /// change.
        /// </summary>
        public PowerEstimation[] LongTermPowerEstimationSetting
        {
            get
            {
                return this._longTermPowerEstimationSetting;
            }
        }

        public int LastChargingState
        {
            get
            {
                return this._lastChargingState;
            }

            set
            {
                this._lastChargingState = value;
            }
        }

        public int ChargingCycles
        {
            get
            {
                return this._chargingCycles;
            }

            set
            {
                this._chargingCycles = value;
            }
        }
        
        public int ProcessorOperatingTimeSinceLastReset
        {
            get
            {
                return this._processorOperatingTimeSinceLastReset;
            }

            set
            {
                this._processorOperatingTimeSinceLastReset = value;
            }
        }
        
        public int NumberOfBootsSinceLastReset
        {
            get
            {
                return this._numberOfBootsSinceLastReset;
            }

            set
            {
                this._numberOfBootsSinceLastReset = value;
            }
        }

        public int DlCoilStatePowerOff
        {
            get
            {
                return this._dlCoilStatePowerOff;
            }

            set
            {
                this._dlCoilStatePowerOff = value;
            }
        }

        public int DlCoilStateCoilOn
        {
            get
            {
                return this._dlCoilStateCoilOn;
            }

            set
            {
                this._dlCoilStateCoilOn = value;
            }
        }

        public int DlCoilStateCoilOff
        {
            get
            {
                return this._dlCoilStateCoilOff;
            }

            set
            {
                this._dlCoilStateCoilOff = value;
            }
        }

        public int DlCoilStateReceivedDataNotDecoded
        {
            get
            {
                return this._dlCoilStateReceivedDataNotDecoded;
            }

            set
            {
                this._dlCoilStateReceivedDataNotDecoded = value;
            }
        }

        public int DlCoilStateNoDataReceived
        {
            get
            {
                return this._dlCoilStateNoDataReceived;
            }

            set
            {
                this._dlCoilStateNoDataReceived = value;
            }
        }

        public int DlCoilCoilOffEvents
        {
            get
            {
                return this._dlCoilCoilOffEvents;
            }

            set
            {
                this._dlCoilCoilOffEvents = value;
            }
        }

        /// <summary>
        /// Replacing the list here also changes what the three usage totals below sum over.
        /// </summary>
        public List<ProgramLogOpus4> ProgramLogs
        {
            get
            {
                return this._programLogs;
            }

            set
            {
                this._programLogs = value;
            }
        }

        /// <summary>
        /// Each total sums one field across all program logs, and gives 0 for both an empty and a
        /// null list; for example, logs with UsageTime 10 and 25 give a ProcessorUsageTotal of 35.
        /// </summary>
        public int ProcessorUsageTotal => ProgramLogs?.Sum(prog => prog.UsageTime) ?? 0;
        public int UartActivityUsageTotal => ProgramLogs?.Sum(prog => prog.UartActivityTime) ?? 0;
        public int DaiActivityUsageTotal => ProgramLogs?.Sum(prog => prog.DaiActivityTime) ?? 0;

        //---Static methods------------------------------------------------------------
        public static DataLogOpus4 CreateDataLogOpus4(DateTime dataLogginReadTimeStamp, DateTime configurationCreationTimeStamp, bool isLoggingEnabled, bool[] isProgramEnabled, DataLoggingSystemEepromParameterSet dataLoggingEeprom, bool dataLoggingEepromValid, DataLoggingAlwaysParameterSet dataLoggingAlways, bool dataLoggingAlwaysValid, DataLoggingSwitchableParameterSet dataLoggingSwitchable, bool dataLoggingSwitchableValid, DataLoggingSwitchableSettingParameterSet[] dataLoggingSwitchableSetting, bool[] dataLoggingSwitchableSettingValid)
        {
            // The timestamps and logging flag are always carried over, and DataLogCrcError is the
            // inverse of the EEPROM validity, whatever else happens below.
            DataLogOpus4 outputDataLog = new DataLogOpus4
                                             {
                                                 DataLoggingReadTimeStamp = dataLogginReadTimeStamp,
                                                 ConfigurationCreationTimeStamp = configurationCreationTimeStamp,
                                                 IsLoggingEnabled = isLoggingEnabled,
                                                 DataLogCrcError = !dataLoggingEepromValid
                                             };
            
            // With an invalid EEPROM set the log is returned almost empty: both error flags and
            // both per-set CRC flags stay false, and no program logs are added.
            if (!dataLoggingEepromValid)
            {
                return outputDataLog;
            }

            // Values come from each parameter's Get() call, which is the same pattern used for
            // every field read below.
            outputDataLog.RepairableErrorDetected = dataLoggingEeprom.ErrorDetectedPleaseFix.Get();
            outputDataLog.PermanentErrorDetected = dataLoggingEeprom.ErrorDetectedCannotFix.Get();

            //------------------------------------------------------------------------------
            if (dataLoggingAlwaysValid)
            {
                // The always set is only read when valid; otherwise its fields keep their defaults
                // and only DatalogAlwaysCrcError is raised.
                outputDataLog.ProcessorOperatingTime = dataLoggingAlways.MasterTime.Get();

                outputDataLog.NumberOfBoots = dataLoggingAlways.NumberBoot.Get();

                // Walks classification indices from zero through Noisy and takes four ADC readings
                // from each, at positions 0 to 3. The always set therefore needs at least that
                // many areas, each holding at least four entries.
                for (int clsArea = 0; clsArea < (int)Opus4.Hardware.EnvironmentalClassification.Noisy + 1; clsArea++)
                {
                    outputDataLog.LongTermPowerEstimationSetting[clsArea].Adc0 = dataLoggingAlways.LongTermPowerEstimationSetting[clsArea][0].Get();
                    outputDataLog.LongTermPowerEstimationSetting[clsArea].Adc1 = dataLoggingAlways.LongTermPowerEstimationSetting[clsArea][1].Get();
                    outputDataLog.LongTermPowerEstimationSetting[clsArea].Adc2 = dataLoggingAlways.LongTermPowerEstimationSetting[clsArea][2].Get();
                    outputDataLog.LongTermPowerEstimationSetting[clsArea].Adc3 = dataLoggingAlways.LongTermPowerEstimationSetting[clsArea][3].Get();
                }

                outputDataLog.LastChargingState = dataLoggingAlways.LastCurrentStateOfCharge.Get();
                outputDataLog.ChargingCycles = dataLoggingAlways.ChargingCycles.Get();
            }
            else
            {
                // The switchable section below still runs even though this set failed.
                outputDataLog.DatalogAlwaysCrcError = true;
            }
            
            // With logging disabled, the switchable data and program logs are skipped.
            // DatalogSwitchableCrcError stays false even if that set is invalid, and ProgramLogs
            // stays empty.
            if (!isLoggingEnabled)
            {
               return outputDataLog;
            }

            // When the switchable set is invalid, all reset-relative counters and coil-state
            // counts keep their default values.
            if (dataLoggingSwitchableValid)
            {
                outputDataLog.ProcessorOperatingTimeSinceLastReset = dataLoggingSwitchable.DataLastTimeSession.Get();
                outputDataLog.NumberOfBootsSinceLastReset = dataLoggingSwitchable.DataNumberBootsRes.Get();

                outputDataLog.DlCoilCoilOffEvents = dataLoggingSwitchable.DlCoilCoilOffEvents.Get();
                outputDataLog.DlCoilStateCoilOff = dataLoggingSwitchable.DlCoilStateCoilOff.Get();
                outputDataLog.DlCoilStateCoilOn = dataLoggingSwitchable.DlCoilStateCoilOn.Get();
                outputDataLog.DlCoilStateNoDataReceived = dataLoggingSwitchable.DlCoilStateNoDataReceived.Get();
                outputDataLog.DlCoilStatePowerOff = dataLoggingSwitchable.DlCoilStatePowerOff.Get();
                outputDataLog.DlCoilStateReceivedDataNotDecoded = dataLoggingSwitchable.DlCoilStateReceivedDataNotDecoded.Get();
            }
            else
            {
                outputDataLog.DatalogSwitchableCrcError = true;
            }
            
            // Setting entries are offset by one from program flags, so index 0 of the setting
            // arrays is never read here. For example, flags {true, false, true} add two logs,
            // built from setting entries 1 and 3 with bank numbers 1 and 3. Both setting arrays
            // must hold at least isProgramEnabled.Length + 1 entries.
            for (int k = 0; k < isProgramEnabled.Length; k += 1)
            {
                if (isProgramEnabled[k])
                {
                    ProgramLogOpus4 prog = new ProgramLogOpus4();
                    if (dataLoggingSwitchableSettingValid[k+1])
                    {
                        prog.DatalogSwitchableSettingCrcError = false;
                        DataLoggingSwitchableSettingParameterSet dataLoggingSwitchableSettingParamSet = dataLoggingSwitchableSetting[k + 1];
                        // The bank number is one-based and is only assigned when the setting set
                        // is valid.
                        prog.BankNumber = (int)k + 1;
                        // These three feature flags are always written as false and are not read
                        // from the parameter set.
                        prog.AgcEnabled = false;
                        prog.WindNoiseReductionEnabled = false;
                        prog.AdaptiveBeamformingEnabled = false;
                        prog.UsageTime = dataLoggingSwitchableSettingParamSet.Time.Get();
                        prog.AbfActivityTime = dataLoggingSwitchableSettingParamSet.AbfActivity.Get();
                        prog.DaiActivityTime = dataLoggingSwitchableSettingParamSet.DaiActivity.Get();
                        prog.UartActivityTime = dataLoggingSwitchableSettingParamSet.UartActivity.Get();
                        prog.WnrActivityTime = dataLoggingSwitchableSettingParamSet.WnrActivity.Get();
                        prog.SCoilTime = dataLoggingSwitchableSettingParamSet.TimeSCoil.Get();
                        prog.SMicTime = dataLoggingSwitchableSettingParamSet.TimeSMic.Get();

                        prog.RcCommandSCoilCount = dataLoggingSwitchableSettingParamSet.RcCommandSCoil.Get();
                        prog.RcCommandSettingCount = dataLoggingSwitchableSettingParamSet.RcCommandSetting.Get();
                        prog.RcCommandSMicCount = dataLoggingSwitchableSettingParamSet.RcCommandSMic.Get();
                        prog.RcCommandThresholdCount = dataLoggingSwitchableSettingParamSet.RcCommandThreshold.Get();
                        prog.RcCommandVolumeCount = dataLoggingSwitchableSettingParamSet.RcCommandVolume.Get();

                        prog.BatteryConsumptionMilliWatts = dataLoggingSwitchableSettingParamSet.BatteryConsumptionMilliWatts.Get();

                        // Copies as many entries as the parameter set holds, so the program log's
                        // ClassificationClassArea array must be at least that long; the same holds
                        // for PowerEstimationWeightedArea below.
                        for (int l = 0; l < dataLoggingSwitchableSettingParamSet.ClassificationClassArea.Length; l++)
                        {
                            prog.ClassificationClassArea[l] = dataLoggingSwitchableSettingParamSet.ClassificationClassArea[l].Get();
                        }

                        for (int m = 0; m < dataLoggingSwitchableSettingParamSet.PowerEstimationWeightedArea.Length; m++)
                        {
                            prog.PowerEstimationWeightedArea[m] = dataLoggingSwitchableSettingParamSet.PowerEstimationWeightedArea[m].Get();
                        }
                    }
                    else
                    {
                        // A program whose setting set fails validation still gets a log, with only
                        // this flag set, so that the list keeps one entry per enabled program.
                        prog.DatalogSwitchableSettingCrcError = true;
                    }

                    // Logs are added in ascending program order, so their list position follows
                    // the order of the enabled flags.
                    outputDataLog.ProgramLogs.Add(prog);
                }
            }

            return outputDataLog;
        }

        //---Non-static methods------------------------------------------------------------
        private void AddProgramLogs(ProgramLogOpus4 program)
        {
            // Used by the copy constructor: it builds a new ProgramLogOpus4 from each source log
            // instead of adding the source object itself.
            this.ProgramLogs.Add(new ProgramLogOpus4(program));
        }

        /// <summary>
        /// Four ADC readings for one classification area, each zero until assigned.
        /// </summary>
        public class PowerEstimation
        {
            private double _adc0;
            private double _adc1;
            private double _adc2;
            private double _adc3;

            public PowerEstimation()
            {
            }

            public double Adc0
            {
                get
                {
                    return this._adc0;
                }

                set
                {
                    this._adc0 = value;
                }
            }

            public double Adc1
            {
                get
                {
                    return this._adc1;
                }

                set
                {
                    this._adc1 = value;
                }
            }

            public double Adc2
            {
                get
                {
                    return this._adc2;
                }

                set
                {
                    this._adc2 = value;
                }
            }

            public double Adc3
            {
                get
                {
                    return this._adc3;
                }

                set
                {
                    this._adc3 = value;
                }
            }
        }
    }
}
