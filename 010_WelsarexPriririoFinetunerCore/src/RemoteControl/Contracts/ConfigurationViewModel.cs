/*
 * Mutable, bindable form of the seven combine flags that Configuration holds. Each property keeps
 * its own backing field and raises a change notification through BaseModel only when its value
 * actually flips. All fields start false, which matches a Configuration built with no arguments.
 */
using Welsarex.Core.Data;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    public class ConfigurationViewModel : BaseModel, IConfigurationViewModel
    {
        /// <summary>
        /// Each field backs exactly one property below, and nothing else in this class writes to
        /// it.
        /// </summary>
        private bool _shouldCombineVolume;
        private bool _shouldCombineSensitivity;
        private bool _shouldCombineRestoreDefaults;
        private bool _shouldCombinePrograms;
        private bool _shouldCombineInputs;
        private bool _shouldCombineMicMonitor;
        private bool _shouldCombineStreaming;

        public bool ShouldCombineVolume
        {
            get => _shouldCombineVolume;
            // An equal value returns early, so setting a flag to its current value raises no
            // notification. Every setter below repeats this guard.
            set
            {
                if (_shouldCombineVolume == value)
                {
                    return;
                }

                _shouldCombineVolume = value;
                // nameof keeps the raised name in step with the property if the property is
                // renamed.
                OnPropertyChanged(nameof(ShouldCombineVolume));
            }
        }

        public bool ShouldCombineSensitivity
        {
            get => _shouldCombineSensitivity;
            set
            {
                if (_shouldCombineSensitivity == value)
                {
                    return;
                }

                _shouldCombineSensitivity = value;
                OnPropertyChanged(nameof(ShouldCombineSensitivity));
            }
        }

        public bool ShouldCombineRestoreDefaults
        {
            get => _shouldCombineRestoreDefaults;
            set
            {
                if (_shouldCombineRestoreDefaults == value)
                {
                    return;
                }

                _shouldCombineRestoreDefaults = value;
                OnPropertyChanged(nameof(ShouldCombineRestoreDefaults));
            }
        }

        public bool ShouldCombinePrograms
        {
            get => _shouldCombinePrograms;
            set
            {
                if (_shouldCombinePrograms == value)
                {
                    return;
                }

                _shouldCombinePrograms = value;
                OnPropertyChanged(nameof(ShouldCombinePrograms));
            }
        }

        public bool ShouldCombineInputs
        {
            get => _shouldCombineInputs;
            set
            {
                if (_shouldCombineInputs == value)
                {
                    return;
                }

                _shouldCombineInputs = value;
                OnPropertyChanged(nameof(ShouldCombineInputs));
            }
        }

        public bool ShouldCombineMicMonitor
        {
            get => _shouldCombineMicMonitor;
            set
            {
                if (_shouldCombineMicMonitor == value)
                {
                    return;
                }

                _shouldCombineMicMonitor = value;
                OnPropertyChanged(nameof(ShouldCombineMicMonitor));
            }
        }

        /// <summary>
        /// Last of the seven flags. A new flag needs its own field, equality guard and notification
        /// in this same shape.
        /// </summary>
        public bool ShouldCombineStreaming
        {
            get => _shouldCombineStreaming;
            set
            {
                if (_shouldCombineStreaming == value)
                {
                    return;
                }

                _shouldCombineStreaming = value;
                OnPropertyChanged(nameof(ShouldCombineStreaming));
            }
        }
    }
}
