/*
 * A change-notifying record of a processor's basic settings. It has ten fields, and each is
 * exposed through a property whose setter calls the inherited OnPropertyChanged only when the new
 * value differs from the stored one. Clone makes a shallow copy, and ToString renders every
 * property as a "Name:value" line. No setter validates its input, so any int, bool or selection
 * value is stored exactly as given.
 */
using System.Text;
using Welsarex.Core;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    /// <summary>
    /// OnPropertyChanged comes from BaseModel, and Clone is how copies are produced through
    /// IProcessorBasicSettings.
    /// </summary>
    public class ProcessorBasicSettings : BaseModel, IProcessorBasicSettings
    {
        #region Properties

        private int _volume;
        public int Volume
        {
            get { return _volume; }
            set
            {
                // The early return means that assigning the current value raises no notification.
                // Every setter below stores before it notifies, so listeners that read the
                // property during the notification see the new value.
                if (_volume == value) return;
                _volume = value;
                OnPropertyChanged();
            }
        }

        private int _volumeScaled;
        public int VolumeScaled
        {
            get { return _volumeScaled; }
            set
            {
                if (_volumeScaled == value) return;
                _volumeScaled = value;
                OnPropertyChanged();
            }
        }

        private int _sensitivity;
        public int Sensitivity
        {
            get { return _sensitivity; }
            set
            {
                if (_sensitivity == value) return;
                _sensitivity = value;
                OnPropertyChanged();
            }
        }

        private int _sensitivityScaled;
        public int SensitivityScaled
        {
            get { return _sensitivityScaled; }
            set
            {
                if (_sensitivityScaled == value) return;
                _sensitivityScaled = value;
                OnPropertyChanged();
            }
        }

        private int _program;
        public int Program
        {
            get { return _program; }
            set
            {
                if (_program == value) return;
                _program = value;
                OnPropertyChanged();
            }
        }

        private ProcessorInputSelection _processorInputSelection;
        public ProcessorInputSelection ProcessorInputSelection
        {
            get { return _processorInputSelection; }
            set
            {
                if (_processorInputSelection == value) return;
                _processorInputSelection = value;
                OnPropertyChanged();
            }
        }

        private bool _isMonitorOutputEnabled;
        public bool IsMonitorOutputEnabled
        {
            get { return _isMonitorOutputEnabled; }
            set
            {
                if (_isMonitorOutputEnabled == value) return;
                _isMonitorOutputEnabled = value;
                OnPropertyChanged();
            }
        }

        private bool _isAudioStreamingEnabled;
        public bool IsAudioStreamingEnabled
        {
            get { return _isAudioStreamingEnabled; }
            set
            {
                if (_isAudioStreamingEnabled == value) return;
                _isAudioStreamingEnabled = value;
                OnPropertyChanged();
            }
        }

        private bool _batteryLow;
        public bool BatteryLow
        {
            get { return _batteryLow; }
            set
            {
                if (_batteryLow == value) return;
                _batteryLow = value;
                OnPropertyChanged();
            }
        }

        private bool _batteryEmpty;
        public bool BatteryEmpty
        {
            get { return _batteryEmpty; }
            set
            {
                if (_batteryEmpty == value) return;
                _batteryEmpty = value;
                OnPropertyChanged();
            }
        }
        #endregion
        /// <summary>
        /// cloneType is not read, so every clone kind gives the same result. MemberwiseClone copies
        /// each field without running the setters, so no change notification fires for the copy.
        /// </summary>
        public IData Clone(CloneType cloneType)
        {
            return (IProcessorBasicSettings)MemberwiseClone();
        }
        public override string ToString()
        {
            var builder = new StringBuilder();
            // AppendLine ends this header, including its trailing space, with Environment.NewLine.
            // Every property line below ends with a literal \r\n instead.
            builder.AppendLine("ProcessorBasicSettings ");
            // With Volume = 12, this line appends "Volume:12" followed by CRLF. nameof keeps the
            // labels in step if a property is renamed.
            builder.Append($"{nameof(Volume)}:{Volume}\r\n");
            builder.Append($"{nameof(VolumeScaled)}:{VolumeScaled}\r\n");
            builder.Append($"{nameof(Sensitivity)}:{Sensitivity}\r\n");
            builder.Append($"{nameof(SensitivityScaled)}:{SensitivityScaled}\r\n");
            builder.Append($"{nameof(Program)}:{Program}\r\n");
            builder.Append($"{nameof(ProcessorInputSelection)}:{ProcessorInputSelection}\r\n");
            builder.Append($"{nameof(IsMonitorOutputEnabled)}:{IsMonitorOutputEnabled}\r\n");
            builder.Append($"{nameof(IsAudioStreamingEnabled)}:{IsAudioStreamingEnabled}\r\n");
            // Interpolated bools render as True or False, for example "BatteryLow:False".
            builder.Append($"{nameof(BatteryLow)}:{BatteryLow}\r\n");
            builder.Append($"{nameof(BatteryEmpty)}:{BatteryEmpty}\r\n");
            return builder.ToString();
        }
    }
}
