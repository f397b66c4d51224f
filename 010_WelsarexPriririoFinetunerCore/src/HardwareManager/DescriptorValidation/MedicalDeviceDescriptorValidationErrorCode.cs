/*
 * Reasons a device descriptor fails, from unrecognised input to failed deserialization or
 * validation.
 */
namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.DescriptorValidation
{
    public enum MedicalDeviceDescriptorValidationErrorCode
    {
        CorruptedOrNotRecognized,
        InvalidConfiguration,
        Deserialization,
        Validation
    }
}
