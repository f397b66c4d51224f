/*
 * RangeAttribute variant that keeps the base range check but replaces any failure with an
 * ExtendedValidationResult carrying ErrorMessage and a Severity that defaults to Error.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RangeWithSeverityAttribute : RangeAttribute
    {
        private SeverityLevel _severity = SeverityLevel.Error;

        public SeverityLevel Severity
        {
            get => _severity;
            set => _severity = value;
        }

        public RangeWithSeverityAttribute(double minimum, double maximum) : base(minimum, maximum)
        {
        }

        public RangeWithSeverityAttribute(int minimum, int maximum) : base(minimum, maximum)
        {
        }

        /// <summary>
        /// The minimum and maximum strings are converted to the given type by the base attribute.
        /// </summary>
        public RangeWithSeverityAttribute(Type type, string minimum, string maximum) : base(type, minimum, maximum)
        {
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var result = base.IsValid(value, validationContext);
            // ValidationResult.Success is null, so this detects a passing value. For example, with
            // range 1 to 10, the value 11 fails and yields the severity-tagged result, which
            // carries the raw ErrorMessage rather than the base's formatted message.
            if (result == ValidationResult.Success)
            {
                return result;
            }

            return new ExtendedValidationResult(ErrorMessage, Severity);
        }
    }
}
