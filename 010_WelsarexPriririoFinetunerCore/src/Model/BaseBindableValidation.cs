using System.Collections.Generic;
using System.Linq;
using Welsarex.Priririo.Finetuner.Core.Common;

namespace Welsarex.Priririo.Finetuner.Core.Model
{
    public abstract partial class BaseBindable
    {
        /// <summary>
        /// Runs OnValidate at the given severity, publishes the messages in ValidationErrors and
        /// returns whether nothing was found.
        /// </summary>
        public bool Validate(SeverityLevel severity = SeverityLevel.Error)
        {
            var results = OnValidate(severity)?.ToList() ?? new List<System.ComponentModel.DataAnnotations.ValidationResult>();

            ValidationErrors = results.Select(r => r.ErrorMessage).ToList();
            _isValid = results.Count == 0;
            _needsValidation = false;
            _initialCheckOccured = true;

            return _isValid;
        }
    }
}
