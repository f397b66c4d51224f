/*
 * Reduces a flag combination of communication interfaces to a single preferred one, and maps
 * single interfaces onto the scanner's enum.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner;

namespace Finetuner.Configuration.CommunicationInterface
{
    public static class CommunicationInterfaceExtensions
    {
        public static CommunicationInterface GetPreferredCommunicationInterface(this CommunicationInterface communicationInterface)
        {
            // BluetoothLe is checked first, so it wins when both flags are set. For example,
            // WirelessRelay | BluetoothLe gives BluetoothLe.
            if (communicationInterface.HasFlag(CommunicationInterface.BluetoothLe)) return CommunicationInterface.BluetoothLe;
            if (communicationInterface.HasFlag(CommunicationInterface.WirelessRelay)) return CommunicationInterface.WirelessRelay;

            // Reached when neither flag is present.
            return CommunicationInterface.NotDefined;
        }
        public static ScanningCommunicationInterface ToScanningCommunicationInterface(this CommunicationInterface communicationInterface)
        {
            switch (communicationInterface)
            {
                case CommunicationInterface.WirelessRelay:
                    return ScanningCommunicationInterface.WirelessRelay;
                case CommunicationInterface.BluetoothLe:
                    return ScanningCommunicationInterface.BluetoothLe;
                // NotDefined, combined flags and any other value throw, so callers must pass a
                // single interface, such as the non-NotDefined result of
                // GetPreferredCommunicationInterface.
                case CommunicationInterface.NotDefined:
                default:
                    throw new ArgumentOutOfRangeException(nameof(communicationInterface), communicationInterface, "Invalid value for conversion from communication interface to scanning interface.");
            }
        }
    }
}
