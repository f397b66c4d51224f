/*
 * Exception for descriptor validation that carries a MedicalDeviceDescriptorValidationErrorCode
 * alongside the message. This lets callers tell deserialization failures from validation failures.
 * The code is fixed at construction and exposed read-only.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.DescriptorValidation
{
    public class MedicalDeviceDescriptorValidationException : Exception
    {
        private readonly MedicalDeviceDescriptorValidationErrorCode errorCode;

        public MedicalDeviceDescriptorValidationException(MedicalDeviceDescriptorValidationErrorCode errorCode,
            string message) : base(message)
        {
            this.errorCode = errorCode;
        }

        public MedicalDeviceDescriptorValidationException(MedicalDeviceDescriptorValidationErrorCode errorCode,
            string message, Exception innerException) : base(message, innerException)
        {
            this.errorCode = errorCode;
        }

        public MedicalDeviceDescriptorValidationErrorCode ErrorCode => errorCode;
    }
}
