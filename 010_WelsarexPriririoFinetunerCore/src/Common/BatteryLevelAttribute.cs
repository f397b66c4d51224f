/*
 * Validation attribute that fails a value whose string form parses as a double below Minimum,
 * reporting the attribute's ErrorMessage with its Severity.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class BatteryLevelAttribute : BaseCustomAttribute
    {
        private double _minimum;

        public double Minimum
        {
            get => _minimum;
            set => _minimum = value;
        }

        public BatteryLevelAttribute(double minimum)
        {
            Minimum = minimum;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Null or unparseable values pass. For example, with Minimum 20, "15" fails, while
            // "abc" and 20 both succeed.
            if (value != null && double.TryParse(value.ToString(), out var level) && level < Minimum)
            {
                return new ExtendedValidationResult(ErrorMessage, Severity);
            }

            return ValidationResult.Success;
        }
    }
}
