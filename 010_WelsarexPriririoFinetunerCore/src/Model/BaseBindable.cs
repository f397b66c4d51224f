/*
 * Bindable model base with a busy flag, a list of validation messages, and validity read through
 * Validate at warning level. Subclasses supply the actual rules through OnValidate.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Welsarex.Core.Data;
using Welsarex.Priririo.Finetuner.Core.Common;

namespace Welsarex.Priririo.Finetuner.Core.Model
{
    public abstract partial class BaseBindable : BaseModel
    {
        private bool _isBusy;
        private IEnumerable<string> _validationErrors;
        private bool _needsValidation;
        private bool _isValid;
        private bool _initialCheckOccured;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public bool IsValid
        {
            get { return Validate(SeverityLevel.Warning); }
        }

        public IEnumerable<string> ValidationErrors
        {
            get => _validationErrors;
            set
            {
                // Equals compares the two sequences as objects, not item by item, so assigning a
                // new list with the same messages still raises the notification.
                if (Equals(_validationErrors, value))
                {
                    return;
                }

                _validationErrors = value;
                OnPropertyChanged(nameof(ValidationErrors));
            }
        }

        protected void NeedsValidation()
        {
            // Flags the model for a new check and presets _isValid to true.
            _needsValidation = true;
            _isValid = true;
        }

        /// <summary>
        /// Severity defaults to Error, while IsValid asks at Warning level.
        /// </summary>
        protected abstract IEnumerable<ValidationResult> OnValidate(SeverityLevel severity = SeverityLevel.Error);
    }
}
