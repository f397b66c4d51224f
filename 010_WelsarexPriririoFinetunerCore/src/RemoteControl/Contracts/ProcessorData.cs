/*
 * Read-only snapshot of one processor side's remote-control capabilities: which controls are
 * enabled, which programs and inputs are available, and a descriptor string.
 */
using System.Collections.Generic;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    public class ProcessorData
    {
        private readonly Side _side;
        private readonly bool _isVolumeEnabled;
        private readonly bool _isSensitivityEnabled;
        private readonly bool _isResetDefaultsEnabled;
        /// <summary>
        /// Stored as passed, without copying. Changes the caller makes to the underlying collection
        /// show through these properties, and a lazy sequence is re-evaluated on each enumeration.
        /// </summary>
        private readonly IEnumerable<Program> _availablePrograms;
        private readonly IEnumerable<ProcessorInputSelection> _availableInputs;
        private readonly string _descriptor;

        public Side Side => _side;

        public bool IsVolumeEnabled => _isVolumeEnabled;

        public bool IsSensitivityEnabled => _isSensitivityEnabled;

        public bool IsResetDefaultsEnabled => _isResetDefaultsEnabled;

        public IEnumerable<Program> AvailablePrograms => _availablePrograms;

        public IEnumerable<ProcessorInputSelection> AvailableInputs => _availableInputs;

        public string Descriptor => _descriptor;

        /// <summary>
        /// The argument isResetToDefaultsEnabled fills IsResetDefaultsEnabled. The collections and
        /// the descriptor are accepted without any null check.
        /// </summary>
        public ProcessorData(Side side, bool isVolumeEnabled, bool isSensitivityEnabled, bool isResetToDefaultsEnabled, IEnumerable<Program> availablePrograms, IEnumerable<ProcessorInputSelection> availableInputs, string descriptor)
        {
            _side = side;
            _isVolumeEnabled = isVolumeEnabled;
            _isSensitivityEnabled = isSensitivityEnabled;
            _isResetDefaultsEnabled = isResetToDefaultsEnabled;
            _availablePrograms = availablePrograms;
            _availableInputs = availableInputs;
            _descriptor = descriptor;
        }
    }
}
