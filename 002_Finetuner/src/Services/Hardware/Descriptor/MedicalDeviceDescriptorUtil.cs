/*
 * Reads serialized medical device descriptors and works out how the described processors can be
 * reached: over Bluetooth LE directly, through a wireless relay, or both when a relay carries a
 * Bluetooth LE processor. Each public method first deserializes its input with
 * MedicalDeviceDescriptor.Deserialize and catches any exception, so a string that fails to parse
 * yields NotDefined or false, or is skipped, instead of throwing. The collection methods apply the
 * same per-descriptor checks to each string and then merge or filter the results.
 * CombineDescriptors merges a Bluetooth LE descriptor into a matching relay descriptor through a
 * private overload, and its public caller catches the overload's mismatch exception.
 */
using System;
using System.Collections.Generic;
using Finetuner.Configuration.CommunicationInterface;
using MedicalDeviceDescriptor = Welsarex.Priririo.Finetuner.Core.Hardware.MedicalDeviceDescriptor;

namespace Finetuner.Services.Hardware.Descriptor
{
    public static class MedicalDeviceDescriptorUtil
    {
        /// <summary>
        /// Builds the result by OR-ing flags onto NotDefined. A Bluetooth LE processor gives
        /// BluetoothLe. A relay gives WirelessRelay, plus BluetoothLe when the relay reports a
        /// Bluetooth LE processor. Any other device code leaves NotDefined.
        /// </summary>
        public static CommunicationInterface GetSupportedCommunicationInterface(string serializedDescriptor)
        {
            CommunicationInterface supportedCommunicationInterface = CommunicationInterface.NotDefined;

            try
            {
                var item = MedicalDeviceDescriptor.MedicalDeviceDescriptor.Deserialize(serializedDescriptor);

                switch (item.DeviceCode)
                {
                    case MedicalDeviceDescriptor.DeviceCode.BLUETOOTH_LOW_ENERGY_PROCESSOR:
                        supportedCommunicationInterface = supportedCommunicationInterface | CommunicationInterface.BluetoothLe;

                        break;

                    case MedicalDeviceDescriptor.DeviceCode.WIRELESS_RELAY_PROCESSOR:
                        supportedCommunicationInterface = supportedCommunicationInterface | CommunicationInterface.WirelessRelay;

                        // The relay view is needed to read whether the relay holds a Bluetooth LE
                        // processor, so a relay without one contributes WirelessRelay only.
                        var relayDescriptor = new MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptor(item);

                        // determine whether the relay holds a processor with Bluetooth interface
                        if (relayDescriptor.IsBluetoothLeProcessor)
                            supportedCommunicationInterface = supportedCommunicationInterface | CommunicationInterface.BluetoothLe;

                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }

            // A failed Deserialize returns NotDefined. If building the relay view throws, the
            // WirelessRelay flag set just before it is still returned.
            return supportedCommunicationInterface;
        }

        /// <summary>
        /// Unions the interfaces of all descriptors, and an empty sequence returns NotDefined.
        /// Example: one Bluetooth LE processor string plus one relay string without Bluetooth gives
        /// BluetoothLe | WirelessRelay. A null sequence is not caught here and throws from the
        /// foreach.
        /// </summary>
        public static CommunicationInterface GetSupportedCommunicationInterface(IEnumerable<string> serializedDescriptors)
        {
            CommunicationInterface supportedCommunicationInterfaces = CommunicationInterface.NotDefined;

            foreach (var item in serializedDescriptors)
            {
                supportedCommunicationInterfaces = supportedCommunicationInterfaces | GetSupportedCommunicationInterface(item);
            }

            return supportedCommunicationInterfaces;
        }

        /// <summary>
        /// Accepts the two descriptors in either order but succeeds only for one Bluetooth LE
        /// processor paired with one wireless relay. Same-type pairs, other device codes, parse
        /// failures and the mismatch exception from the private overload all return false and leave
        /// descriptor null.
        /// </summary>
        public static bool CombineDescriptors(string descriptorFirst, string descriptorSecond, out string descriptor)
        {
            descriptor = null;

            try
            {
                var descriptorToCheckFirst = MedicalDeviceDescriptor.MedicalDeviceDescriptor.Deserialize(descriptorFirst);
                var descriptorToCheckSecond = MedicalDeviceDescriptor.MedicalDeviceDescriptor.Deserialize(descriptorSecond);

                switch (descriptorToCheckFirst.DeviceCode)
                {
                    case MedicalDeviceDescriptor.DeviceCode.BLUETOOTH_LOW_ENERGY_PROCESSOR:
                        if (descriptorToCheckSecond.DeviceCode != MedicalDeviceDescriptor.DeviceCode.WIRELESS_RELAY_PROCESSOR)
                            break;

                        descriptor = CombineDescriptors(new MedicalDeviceDescriptor.BluetoothProcessorDescriptor(descriptorToCheckFirst), new MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptor(descriptorToCheckSecond));
                        return true;

                    case MedicalDeviceDescriptor.DeviceCode.WIRELESS_RELAY_PROCESSOR:
                        if (descriptorToCheckSecond.DeviceCode != MedicalDeviceDescriptor.DeviceCode.BLUETOOTH_LOW_ENERGY_PROCESSOR)
                            break;

                        // This is the same merge with the inputs swapped, so the private overload
                        // always receives the Bluetooth LE view first and the relay view second.
                        descriptor = CombineDescriptors(new MedicalDeviceDescriptor.BluetoothProcessorDescriptor(descriptorToCheckSecond), new MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptor(descriptorToCheckFirst));
                        return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Merges only when the two descriptors share Id, Side and Type and the relay does not
        /// already report a Bluetooth LE processor. The result is a relay descriptor rebuilt from
        /// the given relay with the extra true argument, then serialized. Any mismatch throws,
        /// which the public overload turns into false.
        /// </summary>
        static string CombineDescriptors(MedicalDeviceDescriptor.BluetoothProcessorDescriptor bluetoothProcessorDescriptor, MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptor wirelessRelayProcessorDeviceDescriptor)
        {
            if (bluetoothProcessorDescriptor.Id == wirelessRelayProcessorDeviceDescriptor.Id && bluetoothProcessorDescriptor.Side == wirelessRelayProcessorDeviceDescriptor.Side && bluetoothProcessorDescriptor.Type == wirelessRelayProcessorDeviceDescriptor.Type && !wirelessRelayProcessorDeviceDescriptor.IsBluetoothLeProcessor)
            {
                var item = new MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptor(wirelessRelayProcessorDeviceDescriptor, true)
                                .Get()
                                .Serialize();

                return item;
            }
            else
                throw new InvalidOperationException("Descriptors cannot be combined. Data missmatch.");
        }

        /// <summary>
        /// Extension on a descriptor string that checks whether the device is reachable through one
        /// given interface and outputs the descriptor to use for it. The switch compares for
        /// equality, so NotDefined or a combined value such as BluetoothLe | WirelessRelay matches
        /// no case and returns false.
        /// </summary>
        public static bool IsDescriptorOfCommunicationType(this string serializedDescriptor, CommunicationInterface communicationInterface, out string serializedCoreDescriptor)
        {
            serializedCoreDescriptor = null;

            try
            {
                var checkDescriptor = MedicalDeviceDescriptor.MedicalDeviceDescriptor.Deserialize(serializedDescriptor);

                switch (communicationInterface)
                {
                    case CommunicationInterface.BluetoothLe:
                        if (checkDescriptor.DeviceCode == MedicalDeviceDescriptor.DeviceCode.BLUETOOTH_LOW_ENERGY_PROCESSOR)
                        {
                            serializedCoreDescriptor = serializedDescriptor;
                            return true;
                        }
                        else if (checkDescriptor.DeviceCode == MedicalDeviceDescriptor.DeviceCode.WIRELESS_RELAY_PROCESSOR)
                        {
                            var wirelessRelayProcessorDescriptor = new MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptor(checkDescriptor);
                            if (MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptorExtensions.ContainsBluetoothDeviceDescriptor(wirelessRelayProcessorDescriptor, out var bluetoothProcessorDescriptor))
                            {
                                // For a relay that embeds a Bluetooth LE processor, the output is
                                // the embedded processor's descriptor serialized on its own, not
                                // the relay string that was passed in.
                                serializedCoreDescriptor = bluetoothProcessorDescriptor.Get().Serialize();
                                return true;
                            }
                        }

                        break;

                    case CommunicationInterface.WirelessRelay:
                        if (checkDescriptor.DeviceCode == MedicalDeviceDescriptor.DeviceCode.WIRELESS_RELAY_PROCESSOR)
                        {
                            serializedCoreDescriptor = serializedDescriptor;
                            return true;
                        }

                        break;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Filters descriptors down to those usable over one interface and keeps input order.
        /// Unlike the single-string check, NotDefined throws ArgumentOutOfRangeException before any
        /// item is read. Items that fail to parse are skipped one by one without stopping the loop.
        /// Duplicates are not removed, so a Bluetooth LE string and a relay embedding a processor
        /// both add an entry.
        /// </summary>
        public static IEnumerable<string> GetMedicalDeviceDescriptors(IEnumerable<string> serializedDescriptors, CommunicationInterface communicationInterface)
        {
            List<string> list = new List<string>();

            if (communicationInterface == CommunicationInterface.NotDefined)
                throw new ArgumentOutOfRangeException(nameof(communicationInterface), $"Value for the device communication interface parameter cannot be {communicationInterface}.");

            foreach (var item in serializedDescriptors)
            {
                try
                {
                    var checkDescriptor = MedicalDeviceDescriptor.MedicalDeviceDescriptor.Deserialize(item);

                    switch (communicationInterface)
                    {
                        case CommunicationInterface.BluetoothLe:
                            if (checkDescriptor.DeviceCode == MedicalDeviceDescriptor.DeviceCode.BLUETOOTH_LOW_ENERGY_PROCESSOR)
                                list.Add(item);

                            if (checkDescriptor.DeviceCode == MedicalDeviceDescriptor.DeviceCode.WIRELESS_RELAY_PROCESSOR)
                            {
                                var wirelessRelayProcessorDescriptor = new MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptor(checkDescriptor);
                                // A relay adds its embedded Bluetooth LE descriptor rather than
                                // its own string, and a relay without one adds nothing for
                                // BluetoothLe.
                                if (MedicalDeviceDescriptor.WirelessRelayProcessorDeviceDescriptorExtensions.ContainsBluetoothDeviceDescriptor(wirelessRelayProcessorDescriptor, out var bluetoothProcessorDescriptor))
                                    list.Add(bluetoothProcessorDescriptor.Get().Serialize());
                            }

                            break;

                        case CommunicationInterface.WirelessRelay:
                            // For WirelessRelay only relay strings pass, and plain Bluetooth LE
                            // processors are dropped.
                            if (checkDescriptor.DeviceCode == MedicalDeviceDescriptor.DeviceCode.WIRELESS_RELAY_PROCESSOR)
                                list.Add(item);

                            break;
                    }
                }
                catch (Exception)
                {
                }
            }

            return list;
        }
    }
}
