/*
 * Holds a set of usage figures as change-notifying properties. These are totals and per-day
 * averages, four program slots that each have an active flag, a name and a percentage, and two
 * streaming durations. Each setter stores the value and calls the inherited OnPropertyChanged only
 * when it differs. Numbers and TimeSpans are compared with ==, and names by ordinal string
 * comparison. No property computes its value from another one or checks ranges, so each value is
 * just what a caller assigned.
 */
using System;
using Welsarex.Core;
using Welsarex.Core.Data;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    /// <summary>
    /// Implements IData directly. Clone casts the copy to this type before returning it as IData,
    /// so callers holding an IData get a ProcessorLoggingData.
    /// </summary>
    public class ProcessorLoggingData : BaseModel, IData
    {
        /// <summary>
        /// This is a plain flag: nothing in the class sets it, and setting it has no effect on the
        /// other values.
        /// </summary>
        private bool _isCorrupted;
        public bool IsCorrupted
        {
            get { return _isCorrupted; }
            set
            {
                if (_isCorrupted == value) return;
                _isCorrupted = value;
                OnPropertyChanged();
            }
        }

        private bool _isLoggingEnabled;
        public bool IsLoggingEnabled
        {
            get { return _isLoggingEnabled; }
            set
            {
                if (_isLoggingEnabled == value) return;
                _isLoggingEnabled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The per-day averages are stored, not derived from UsageMinutes or the other minute
        /// counts. A caller who changes one of these figures has to update any related figure
        /// itself.
        /// </summary>
        private double _averageUsagePerDayInHours;
        public double AverageUsagePerDayInHours
        {
            get { return _averageUsagePerDayInHours; }
            set
            {
                // This is an exact double comparison. Assigning 2.5 twice notifies once, but NaN
                // never equals NaN, so assigning NaN notifies every time, even when NaN is already
                // stored.
                if (_averageUsagePerDayInHours == value) return;
                _averageUsagePerDayInHours = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Minute counts are ints with no lower bound, so negative values are stored unchanged.
        /// </summary>
        private int _usageMinutes;
        public int UsageMinutes
        {
            get { return _usageMinutes; }
            set
            {
                if (_usageMinutes == value) return;
                _usageMinutes = value;
                OnPropertyChanged();
            }
        }

        private int _usageSpeechQuietMinutes;
        public int UsageSpeechQuietMinutes
        {
            get { return _usageSpeechQuietMinutes; }
            set
            {
                if (_usageSpeechQuietMinutes == value) return;
                _usageSpeechQuietMinutes = value;
                OnPropertyChanged();
            }
        }

        private int _usageSpeechNoiseMinutes;
        public int UsageSpeechNoiseMinutes
        {
            get { return _usageSpeechNoiseMinutes; }
            set
            {
                if (_usageSpeechNoiseMinutes == value) return;
                _usageSpeechNoiseMinutes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The field starts explicitly at TimeSpan.Zero, which is also the default. TimeSpan ==
        /// compares tick counts, so replacing 60 seconds with one minute raises nothing.
        /// </summary>
        private TimeSpan _disconnectedFromImplant = TimeSpan.Zero;
        public TimeSpan DisconnectedFromImplant
        {
            get { return _disconnectedFromImplant; }
            set
            {
                if (_disconnectedFromImplant == value) return;
                _disconnectedFromImplant = value;
                OnPropertyChanged();
            }
        }

        private double _coilOffEventsAveragePerDay;
        public double CoilOffEventsAveragePerDay
        {
            get { return _coilOffEventsAveragePerDay; }
            set
            {
                if (_coilOffEventsAveragePerDay == value) return;
                _coilOffEventsAveragePerDay = value;
                OnPropertyChanged();
            }
        }

        private double _speechInQuietAveragePerDayInHours;
        public double SpeechInQuietAveragePerDayInHours
        {
            get { return _speechInQuietAveragePerDayInHours; }
            set
            {
                if (_speechInQuietAveragePerDayInHours == value) return;
                _speechInQuietAveragePerDayInHours = value;
                OnPropertyChanged();
            }
        }

        private double _speechInNoiseAveragePerDayInHours;
        public double SpeechInNoiseAveragePerDayInHours
        {
            get { return _speechInNoiseAveragePerDayInHours; }
            set
            {
                if (_speechInNoiseAveragePerDayInHours == value) return;
                _speechInNoiseAveragePerDayInHours = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Slots 1 to 4 repeat the same three properties independently. Several slots can be active
        /// at once, and nothing links a slot's flag to its name or percentage.
        /// </summary>
        private bool _isProgram1Active;
        public bool IsProgram1Active
        {
            get { return _isProgram1Active; }
            set
            {
                if (_isProgram1Active == value) return;
                _isProgram1Active = value;
                OnPropertyChanged();
            }
        }

        private string _strProgram1Name;
        public string Program1Name
        {
            get { return _strProgram1Name; }
            set
            {
                // Names start as null. Ordinal comparison is case-sensitive and treats two nulls
                // as equal, so assigning null over null raises nothing, while changing "Quiet" to
                // "quiet" notifies.
                if (string.Equals(_strProgram1Name, value, StringComparison.Ordinal)) return;
                _strProgram1Name = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Percentages are not clamped. Values outside 0 to 100 are stored as given, and the four
        /// slots need not add up to 100.
        /// </summary>
        private double _program1UsageInPercentage;
        public double Program1UsageInPercentage
        {
            get { return _program1UsageInPercentage; }
            set
            {
                if (_program1UsageInPercentage == value) return;
                _program1UsageInPercentage = value;
                OnPropertyChanged();
            }
        }

        private bool _isProgram2Active;
        public bool IsProgram2Active
        {
            get { return _isProgram2Active; }
            set
            {
                if (_isProgram2Active == value) return;
                _isProgram2Active = value;
                OnPropertyChanged();
            }
        }

        private string _strProgram2Name;
        public string Program2Name
        {
            get { return _strProgram2Name; }
            set
            {
                if (string.Equals(_strProgram2Name, value, StringComparison.Ordinal)) return;
                _strProgram2Name = value;
                OnPropertyChanged();
            }
        }

        private double _program2UsageInPercentage;
        public double Program2UsageInPercentage
        {
            get { return _program2UsageInPercentage; }
            set
            {
                if (_program2UsageInPercentage == value) return;
                _program2UsageInPercentage = value;
                OnPropertyChanged();
            }
        }

        private bool _isProgram3Active;
        public bool IsProgram3Active
        {
            get { return _isProgram3Active; }
            set
            {
                if (_isProgram3Active == value) return;
                _isProgram3Active = value;
                OnPropertyChanged();
            }
        }

        private string _strProgram3Name;
        public string Program3Name
        {
            get { return _strProgram3Name; }
            set
            {
                if (string.Equals(_strProgram3Name, value, StringComparison.Ordinal)) return;
                _strProgram3Name = value;
                OnPropertyChanged();
            }
        }

        private double _program3UsageInPercentage;
        public double Program3UsageInPercentage
        {
            get { return _program3UsageInPercentage; }
            set
            {
                if (_program3UsageInPercentage == value) return;
                _program3UsageInPercentage = value;
                OnPropertyChanged();
            }
        }

        private bool _isProgram4Active;
        public bool IsProgram4Active
        {
            get { return _isProgram4Active; }
            set
            {
                if (_isProgram4Active == value) return;
                _isProgram4Active = value;
                OnPropertyChanged();
            }
        }

        private string _strProgram4Name;
        public string Program4Name
        {
            get { return _strProgram4Name; }
            set
            {
                if (string.Equals(_strProgram4Name, value, StringComparison.Ordinal)) return;
                _strProgram4Name = value;
                OnPropertyChanged();
            }
        }

        private double _program4UsageInPercentage;
        public double Program4UsageInPercentage
        {
            get { return _program4UsageInPercentage; }
            set
            {
                if (_program4UsageInPercentage == value) return;
                _program4UsageInPercentage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The audio-link and cable streaming totals are kept separately, and no combined total is
        /// stored.
        /// </summary>
        private TimeSpan _totalStreamingOverAudioLinkUsage = TimeSpan.Zero;
        public TimeSpan TotalStreamingOverAudioLinkUsage
        {
            get { return _totalStreamingOverAudioLinkUsage; }
            set
            {
                if (_totalStreamingOverAudioLinkUsage == value) return;
                _totalStreamingOverAudioLinkUsage = value;
                OnPropertyChanged();
            }
        }

        private TimeSpan _totalStreamingOverCableUsage = TimeSpan.Zero;
        public TimeSpan TotalStreamingOverCableUsage
        {
            get { return _totalStreamingOverCableUsage; }
            set
            {
                if (_totalStreamingOverCableUsage == value) return;
                _totalStreamingOverCableUsage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// cloneType is ignored. The copy shares the name strings, and because strings can't be
        /// modified in place, changes to one object never show in the other.
        /// </summary>
        public IData Clone(CloneType cloneType)
        {
            return (ProcessorLoggingData)MemberwiseClone();
        }
    }
}
