/*
 * Turns one or two serialized medical device descriptors into a hardware configuration plus the
 * descriptors that configuration uses. ValidateDescriptors first deserializes every string, then
 * checks candidates in a fixed priority. A wireless relay wins outright, then any Bluetooth
 * processor, and last the wireless-relay processors, whose relay addresses must agree when both
 * sides are present. Failures surface as MedicalDeviceDescriptorValidationException with a
 * Deserialization or Validation code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.DescriptorValidation
{
    public static class MedicalDeviceDescriptorValidator
    {
        public static (HardwareConfiguration HardwareConfiguration, IEnumerable<MedicalDeviceDescriptor> MedicalDeviceDescriptors) ValidateDescriptors(
            IEnumerable<string> medicalDeviceDescriptors)
        {
            if (medicalDeviceDescriptors == null)
                throw new ArgumentNullException(nameof(medicalDeviceDescriptors));

            // Materialized once so the count check and deserialization see the same items. Only
            // one or two descriptors are accepted.
            var serializedDescriptors = medicalDeviceDescriptors.ToArray();

            if (serializedDescriptors.Length == 0 || serializedDescriptors.Length > 2)
                throw new ArgumentOutOfRangeException(nameof(medicalDeviceDescriptors));

            var descriptors = DeserializeDescriptors(serializedDescriptors);
            var wirelessRelay = descriptors.FirstOrDefaultWirelessRelay();

            // A relay descriptor takes priority: only it is returned, and any processor descriptor
            // alongside it is dropped.
            if (wirelessRelay != null)
            {
                return (HardwareConfiguration.Wireless, new[] { wirelessRelay });
            }

            var bluetoothProcessorLeft = descriptors.FirstOrDefaultBluetoothProcessorDescriptor(Side.Left);
            var bluetoothProcessorRight = descriptors.FirstOrDefaultBluetoothProcessorDescriptor(Side.Right);

            // The returned pair is always ordered left then right and may hold one null. For
            // example, a single right Bluetooth processor gives [null, right].
            if (bluetoothProcessorLeft != null || bluetoothProcessorRight != null)
            {
                return (HardwareConfiguration.WiredWithBluetooth, new[] { bluetoothProcessorLeft, bluetoothProcessorRight });
            }

            var wirelessRelayProcessorLeft = descriptors.FirstOrDefaultWirelessRelayProcessorDescriptor(Side.Left);
            var wirelessRelayProcessorRight = descriptors.FirstOrDefaultWirelessRelayProcessorDescriptor(Side.Right);

            // Reaching this point means neither a relay nor a Bluetooth processor was found, so at
            // least one wireless-relay processor is required.
            if (wirelessRelayProcessorLeft == null && wirelessRelayProcessorRight == null)
            {
                throw new MedicalDeviceDescriptorValidationException(
                    MedicalDeviceDescriptorValidationErrorCode.Validation,
                    "Infrared communication mode requires at least 1 wireless relay processor descriptor"
                );
            }

            // These wrappers are built only to read each side's relay Bluetooth address. The raw
            // descriptors are what gets returned.
            var wirelessRelayProcessorDeviceDescriptorLeft = wirelessRelayProcessorLeft == null ? null : new WirelessRelayProcessorDeviceDescriptor(wirelessRelayProcessorLeft);
            var wirelessRelayProcessorDeviceDescriptorRight = wirelessRelayProcessorRight == null ? null : new WirelessRelayProcessorDeviceDescriptor(wirelessRelayProcessorRight);

            // The address check runs only when both sides exist and ignores case, so a
            // single-sided setup always passes it.
            if (wirelessRelayProcessorDeviceDescriptorLeft != null && wirelessRelayProcessorDeviceDescriptorRight != null && !string.Equals(wirelessRelayProcessorDeviceDescriptorRight.WirelessRelayBluetoothAddress,
                wirelessRelayProcessorDeviceDescriptorLeft.WirelessRelayBluetoothAddress, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new MedicalDeviceDescriptorValidationException(
                    MedicalDeviceDescriptorValidationErrorCode.Validation,
                    "Wireless relay bluetooth addresses from MedicalDeviceDescriptor objects of left and right processors do not match. " +
                    "Re-maker should have updated the matching addresses."
                );
            }

            return (HardwareConfiguration.WirelessWithoutWirelessRelay, new[] { wirelessRelayProcessorLeft, wirelessRelayProcessorRight });
        }

        /// <summary>
        /// Stops at the first string that fails, logs its message and rethrows it wrapped with the
        /// Deserialization code. Input order is kept in the result.
        /// </summary>
        private static IList<MedicalDeviceDescriptor> DeserializeDescriptors(IEnumerable<string> serializedDescriptors)
        {
            var descriptors = new List<MedicalDeviceDescriptor>();

            foreach (string serializedDescriptor in serializedDescriptors)
            {
                MedicalDeviceDescriptor medicalDeviceDescriptor;

                try
                {
                    medicalDeviceDescriptor = MedicalDeviceDescriptor.Deserialize(serializedDescriptor);
                }
                catch (Exception e)
                {
                    PortableLogger.Instance.Error(nameof(MedicalDeviceDescriptorValidator), "Deserialization failed with error: " + e.Message);
                    throw new MedicalDeviceDescriptorValidationException(MedicalDeviceDescriptorValidationErrorCode.Deserialization, "Deserialization failed", e);
                }

                descriptors.Add(medicalDeviceDescriptor);
            }

            return descriptors;
        }
    }
}
