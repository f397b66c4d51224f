/*
 * Validation result that also carries a SeverityLevel; IsValid(level) counts the result as valid
 * while its Severity compares below the given level.
 */
using System.ComponentModel.DataAnnotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public class ExtendedValidationResult : ValidationResult
    {
        private readonly SeverityLevel _severity;

        public ExtendedValidationResult(string errorMessage, SeverityLevel severity = SeverityLevel.Error) : base(errorMessage)
        {
            _severity = severity;
        }

        public SeverityLevel Severity => _severity;

        /// <summary>
        /// True when Severity is Warning or above, since only then is IsValid(Warning) false.
        /// </summary>
        public bool HasWarningOrError => !IsValid(SeverityLevel.Warning);

        public bool IsValid(SeverityLevel errorLevel = SeverityLevel.Error)
        {
            // Compares the enum's underlying values, so the order of the SeverityLevel members
            // sets what counts as more severe.
            return Severity < errorLevel;
        }
    }
}
