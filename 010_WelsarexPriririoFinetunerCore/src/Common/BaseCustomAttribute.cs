/*
 * Base for validation attributes that carry a SeverityLevel, defaulting to Error, which subclasses
 * pass into ExtendedValidationResult.
 */
using System.ComponentModel.DataAnnotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    public class BaseCustomAttribute : ValidationAttribute
    {
        private SeverityLevel _severity = SeverityLevel.Error;

        public SeverityLevel Severity
        {
            get => _severity;
            set => _severity = value;
        }
    }
}
