/*
 * Works out a user's communication interface from what the user's processors support and what was
 * stored before, and saves the result whenever it changes the stored value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Services.Hardware.Descriptor;

namespace Finetuner.Configuration.CommunicationInterface
{
    public static class CommunicationInterfaceUtil
    {
        public static async Task<CommunicationInterface> GetPossibleCommunicationInterface(long userId, IEnumerable<string> userProcessors, ICommunicationInterfaceConfiguration communicationInterfaceConfiguration)
        {
            if (userProcessors == null) throw new ArgumentNullException(nameof(userProcessors));
            if (communicationInterfaceConfiguration == null) throw new ArgumentNullException(nameof(communicationInterfaceConfiguration));

            // The supported set is a flag combination derived from the processor names. When it is
            // NotDefined, nothing is read or saved.
            CommunicationInterface possibleCommunicationInterface = MedicalDeviceDescriptorUtil.GetSupportedCommunicationInterface(userProcessors);

            if (possibleCommunicationInterface == CommunicationInterface.NotDefined) return CommunicationInterface.NotDefined;

            CommunicationInterface possiblePreferredCommunicationInterface = possibleCommunicationInterface.GetPreferredCommunicationInterface();

            CommunicationInterface storedCommunicationInterface = await communicationInterfaceConfiguration.GetAsync(userId);

            // The first resolution for a user stores the preferred interface, so later calls take
            // the intersection path.
            if (storedCommunicationInterface == CommunicationInterface.NotDefined)
            {
                await communicationInterfaceConfiguration.SaveAsync(userId, possiblePreferredCommunicationInterface);
                return possiblePreferredCommunicationInterface;
            }

            // The stored choice is kept only as far as it is still supported. For example, stored
            // WirelessRelay with both supported stays WirelessRelay.
            CommunicationInterface communicationInterface = storedCommunicationInterface & possibleCommunicationInterface;
            // A result with both flags is not a single choice. For example, stored WirelessRelay |
            // BluetoothLe with both supported falls back to the preferred BluetoothLe.
            if(communicationInterface == CommunicationInterface.NotDefined || communicationInterface == (CommunicationInterface.WirelessRelay | CommunicationInterface.BluetoothLe))
            {
                communicationInterface = possiblePreferredCommunicationInterface;
            }

            // Writes only on change, so repeat calls with the same outcome do not touch storage.
            if (storedCommunicationInterface != communicationInterface) await communicationInterfaceConfiguration.SaveAsync(userId, communicationInterface);

            return communicationInterface;
        }
    }
}
