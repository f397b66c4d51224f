/*
 * Extension helpers over a set of communication interfaces. One reports whether the adapter behind
 * a Bluetooth or external-accessory interface is enabled. The other asks the interfaces for
 * endpoints that match the wireless relay Bluetooth names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Communication.Bluetooth;
using Welsarex.Priririo.Finetuner.Core.Communication.Common;
using Welsarex.Priririo.Finetuner.Core.Communication.Common.Services;
using Welsarex.Priririo.Finetuner.Core.Communication.ExternalAccessory;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Common
{
    public static class BluetoothCommunicationInterfaceCollectionExtensions
    {
        public static bool IsBluetoothOn(this IEnumerable<ICommunicationInterface> communicationInterfaces)
        {
            if (communicationInterfaces == null)
                throw new ArgumentNullException(nameof(communicationInterfaces));

            // Only the first Bluetooth or external-accessory interface that offers an adapter
            // controller is checked. If none qualifies, Bluetooth is reported as off.
            var communicationInterface = communicationInterfaces
                .FirstOrDefault(cif => (cif is IBluetooth || cif is IExternalAccessory) && cif.ImplementsService<IHardwareAdapterController>());

            if (communicationInterface == null)
                return false;

            return communicationInterface.FindService<IHardwareAdapterController>().AdapterEnabled;
        }

        public static async Task<IEnumerable<IEndpoint>> GetAvailableWirelessRelays(
            this IEnumerable<ICommunicationInterface> communicationInterfaces, CancellationToken cancellationToken = default)
        {
            // Because the method is async, a null argument comes back as a faulted task when
            // awaited rather than being thrown at the call.
            if (communicationInterfaces == null)
                throw new ArgumentNullException(nameof(communicationInterfaces));

            return await communicationInterfaces.GetAvailableEndpointsAsync(WirelessRelayConstants.BluetoothNames, cancellationToken);
        }
    }
}
