/*
 * Searches sequences of generic descriptors by device code and, for processors, by side. To read a
 * candidate's side, each one is wrapped in its typed descriptor, which reads the side from the
 * property bag. The FirstOrDefault methods return the untyped descriptor, or a relay's address, or
 * null when nothing matches. GetBluetoothDeviceDescriptors returns typed Bluetooth descriptors. It
 * also turns relay processors flagged as Bluetooth LE into Bluetooth descriptors, through
 * IsBluetoothProcessorDescriptor.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

    /// <summary>
    /// Class MedicalDeviceDescriptorCollectionExtensions.
    /// </summary>
    public static class MedicalDeviceDescriptorCollectionExtensions
    {
        /// <summary>
        /// Get the first WirelessRelay descriptor.
        /// </summary>
        /// <param name="descriptors">The descriptors.</param>
        /// <returns>MedicalDeviceDescriptor.</returns>
        public static MedicalDeviceDescriptor FirstOrDefaultWirelessRelay(this IEnumerable<MedicalDeviceDescriptor> descriptors)
        {
            // The check runs eagerly, before any enumeration, so a null sequence fails here rather
            // than inside LINQ.
            if (descriptors == null)
                throw new ArgumentNullException(nameof(descriptors));

            return descriptors.FirstOrDefault(x => x.DeviceCode == DeviceCode.WirelessRelay);
        }


        /// <summary>
        /// Gets the first relay bluetooth address.
        /// </summary>
        /// <param name="descriptors">The descriptors.</param>
        /// <returns>System.String.</returns>
        public static string FirstOrDefaultWirelessRelayBluetoothAddress(this IEnumerable<MedicalDeviceDescriptor> descriptors)
        {
            if (descriptors == null)
                throw new ArgumentNullException(nameof(descriptors));

            MedicalDeviceDescriptor descriptor = descriptors.FirstOrDefault(x => x.DeviceCode == DeviceCode.WirelessRelay);
            // Only the first relay is checked; its address comes back null if that property is
            // missing or is not a string.
            return descriptor == null ? null : new WirelessRelayDeviceDescriptor(descriptor).BluetoothAddress;
        }

        /// <summary>
        /// Get the first WirelessRelayProcessor matching side.
        /// </summary>
        /// <param name="descriptors">The descriptors.</param>
        /// <param name="side">The side.</param>
        /// <returns>MedicalDeviceDescriptor.</returns>
        public static MedicalDeviceDescriptor FirstOrDefaultWirelessRelayProcessorDescriptor(this IEnumerable<MedicalDeviceDescriptor> descriptors, Side side)
        {
            if (descriptors == null)
                throw new ArgumentNullException(nameof(descriptors));

            // Any side other than Left or Right is rejected before the sequence is touched.
            if (side != Side.Left && side != Side.Right)
                throw new ArgumentOutOfRangeException($"{nameof(side)} must be {Side.Left} or {Side.Right}");

            // Evaluation is lazy, so wrapping stops at the first processor whose side matches; a
            // processor with no stored side reads as (Side)0 and matches only if that equals the
            // requested side.
            return descriptors.Where(x => x.DeviceCode == DeviceCode.WirelessRelayProcessor)
                .Select(x => new { AsMedicalDevice = x, AsWirelessRelayProcessor = new WirelessRelayProcessorDeviceDescriptor(x) })
                .Where(x => x.AsWirelessRelayProcessor.Side == side)
                .Select(x => x.AsMedicalDevice)
                .FirstOrDefault();
        }

        /// <summary>
        /// Get the first BluetoothProcessor matching side.
        /// </summary>
        /// <param name="descriptors">The descriptors.</param>
        /// <param name="side">The side.</param>
        /// <returns>MedicalDeviceDescriptor.</returns>
        public static MedicalDeviceDescriptor FirstOrDefaultBluetoothProcessorDescriptor(this IEnumerable<MedicalDeviceDescriptor> descriptors, Side side)
        {
            if (descriptors == null)
                throw new ArgumentNullException(nameof(descriptors));

            if (side != Side.Left && side != Side.Right)
                throw new ArgumentOutOfRangeException($"{nameof(side)} must be {Side.Left} or {Side.Right}");

            // Only descriptors coded as Bluetooth processors qualify here. Relay processors
            // flagged as Bluetooth LE are not converted, unlike in GetBluetoothDeviceDescriptors.
            return descriptors
                .Where(x => x.DeviceCode == DeviceCode.BluetoothProcessor)
                .Select(x => new { AsMedicalDevice = x, AsBluetoothProcessor = new BluetoothProcessorDescriptor(x) })
                .Where(x => x.AsBluetoothProcessor.Side == side)
                .Select(x => x.AsMedicalDevice)
                .FirstOrDefault();
        }

        /// <summary>
        /// Gets the bluetooth device descriptors.
        /// </summary>
        /// <param name="descriptors">The descriptors.</param>
        /// <returns>IEnumerable&lt;BluetoothProcessorDescriptor&gt;.</returns>
        public static IEnumerable<BluetoothProcessorDescriptor> GetBluetoothDeviceDescriptors(this IEnumerable<MedicalDeviceDescriptor> descriptors)
        {
            // The result is built into a list, so it is computed once rather than re-evaluated on
            // each enumeration.
            IList<BluetoothProcessorDescriptor> bluetoothDeviceDescriptors = new List<BluetoothProcessorDescriptor>();

            foreach (MedicalDeviceDescriptor descriptor in descriptors)
            {
                // The helper returns false for relays, for relay processors without the LE flag,
                // and for unknown codes. Any exception during conversion is also swallowed as
                // false, so all these entries are skipped silently.
                if (descriptor.IsBluetoothProcessorDescriptor(out BluetoothProcessorDescriptor bluetoothProcessorDescriptor))
                {
                    bluetoothDeviceDescriptors.Add(bluetoothProcessorDescriptor);
                }
            }

            // Entries keep the input order; the list is empty when nothing qualifies.
            return bluetoothDeviceDescriptors;
        }
    }
}
