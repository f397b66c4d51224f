/*
 * Manages which medical devices are active, each given as a descriptor string, and raises
 * DeviceEvent. Setting and resetting the active devices come in both blocking and task-based
 * forms. Logging data can be requested for a set of processor descriptors, with cancellation.
 */
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Logging;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager
{
	using System;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;

    /// <content>
    /// Represents the medical device manager interface
    /// </content>
    public interface IFinetunerMedicalDeviceManager : IDisposable
    {
        event EventHandler<FinetunerDeviceManagerEvent> DeviceEvent;

        void SetActiveMedicalDevices(IEnumerable<string> medicalDeviceDescriptors);

        Task SetActiveMedicalDevicesAsync(IEnumerable<string> medicalDeviceDescriptors);

        void ResetActiveMedicalDevices();

        Task ResetActiveMedicalDevicesAsync();

        Task<IEnumerable<GetProcessorsLoggingDataResponse>> GetProcessorsLoggingData(IEnumerable<string> processorDeviceDescriptors, CancellationToken cancellationToken = default(CancellationToken));
    }
}
