using System.Collections.Generic;
using Welsarex.Priririo.Finetuner.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Finetuner.Models
{
    /// <summary>
    /// Medical device settings extensions.
    /// </summary>
    public static class MedicalDeviceSettingsExtensions
    {
        /// <summary>
        /// Extension method to extract <see cref="Program"/> for use in the carousel application tool since that only directly uses the model defined in Core.
        /// </summary>
        /// <param name="medicalDeviceSettings"><see cref="MedicalDeviceSettings"/> instance which contains auxillary values necessary to determine which input types act as the user's programs.</param>
        /// <returns>An IEnumerable of <see cref="Program"/> to be used in the carousel application tool.</returns>
        public static IEnumerable<Program> ToPrograms(this MedicalDeviceSettings medicalDeviceSettings)
        {
            // Yields lazily in fixed order 1 to 4. Flags are read only when enumerated, so each
            // enumeration reflects current settings. If no program is enabled the sequence is
            // empty. A null settings argument throws only on enumeration, not at the call.
            if (medicalDeviceSettings.IsProgram1Enabled) yield return new Program { Number = 1 };
            if (medicalDeviceSettings.IsProgram2Enabled) yield return new Program { Number = 2 };
            if (medicalDeviceSettings.IsProgram3Enabled) yield return new Program { Number = 3 };
            if (medicalDeviceSettings.IsProgram4Enabled) yield return new Program { Number = 4 };
        }
        /// <summary>
        /// Extension method to extract <see cref="Input"/> for use in the carousel since that only directly uses the model defined in Core.
        /// </summary>
        /// <param name="medicalDeviceSettings"><see cref="MedicalDeviceSettings"/> instance which contains auxillary values necessary to determine which input types are enabled.</param>
        /// <returns>An IEnumerable of <see cref="Input"/> to be used in the carousel application tool.</returns>
        public static IEnumerable<Input> ToInputs(this MedicalDeviceSettings medicalDeviceSettings)
        {
            // Same deferred pattern as ToPrograms: order is microphone, telecoil, mixed, and an
            // empty sequence results when none is enabled.
            if (medicalDeviceSettings.IsActivatedMicrophoneEnabled) yield return new Input { Type = ProcessorInputSelection.Microphone };
            if (medicalDeviceSettings.IsActivatedTelecoilEnabled) yield return new Input { Type = ProcessorInputSelection.Telecoil };
            if (medicalDeviceSettings.IsActivatedMTMixedEnabled) yield return new Input { Type = ProcessorInputSelection.MicTelMix };
        }
    }
}
