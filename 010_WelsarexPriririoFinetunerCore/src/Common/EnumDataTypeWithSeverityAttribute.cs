/*
 * Validation attribute that fails a value not defined in EnumType, returning an
 * ExtendedValidationResult with the attribute's ErrorMessage and Severity.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Welsarex.Priririo.Finetuner.Core.Common
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class EnumDataTypeWithSeverityAttribute : BaseCustomAttribute
    {
        private Type _enumType;

        public Type EnumType
        {
            get => _enumType;
            set => _enumType = value;
        }

        public EnumDataTypeWithSeverityAttribute(Type enumType)
        {
            EnumType = enumType;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Null passes. Enum.IsDefined throws for a value that is neither of the enum type, its
            // underlying integral type nor a string, so such values end in an exception rather
            // than a failed result.
            if (value != null && !Enum.IsDefined(EnumType, value))
            {
                return new ExtendedValidationResult(ErrorMessage, Severity);
            }

            return ValidationResult.Success;
        }
    }
}
