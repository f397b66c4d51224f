using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Finetuner.Services.Hardware.Demo;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Analytics;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.HardwareManager;
using Welsarex.Priririo.Finetuner.Core.RemoteControl;
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Finetuner.Services.Hardware
{
    /// <summary>
    /// Holds one medical device manager per mode (made on first use: the demo one over
    /// App.DemoServices, the real one over App.Services) and builds remote controllers over them.
    /// Sleep releases the active devices of every manager; Resume tells the remote control to
    /// activate them again.
    /// </summary>
    public class HardwareManagerService
    {
        public static HardwareManagerService Instance { get; } = new HardwareManagerService();

        private readonly Dictionary<bool, IFinetunerMedicalDeviceManager> deviceManagers = new Dictionary<bool, IFinetunerMedicalDeviceManager>();

        /// <summary>
        /// Raised by Resume, so a shown remote control sets its processors active again.
        /// </summary>
        public event EventHandler Resumed;

        public IFinetunerMedicalDeviceManager GetDeviceManager(bool isDemo)
        {
            lock (deviceManagers)
            {
                if (!deviceManagers.TryGetValue(isDemo, out var deviceManager))
                {
                    deviceManager = isDemo
                        ? new DemoFinetunerMedicalDeviceManager(App.DemoServices)
                        : (IFinetunerMedicalDeviceManager)new FinetunerMedicalDeviceManager(App.Services);
                    deviceManagers[isDemo] = deviceManager;
                }
                return deviceManager;
            }
        }

        public IFinetunerRemoteControlController CreateRemoteController(bool isDemo)
        {
            var analyticsService = (isDemo ? App.DemoServices : App.Services).FindService<IAnalyticsService>();
            return new FinetunerRemoteControlController(GetDeviceManager(isDemo), analyticsService);
        }

        public async Task Sleep()
        {
            List<IFinetunerMedicalDeviceManager> managers;
            lock (deviceManagers)
                managers = new List<IFinetunerMedicalDeviceManager>(deviceManagers.Values);

            foreach (var manager in managers)
            {
                try
                {
                    await manager.ResetActiveMedicalDevicesAsync();
                }
                catch (Exception e)
                {
                    PortableLogger.Instance.Error(nameof(HardwareManagerService), e.Message + ":" + e.StackTrace);
                }
            }
        }

        public Task Resume()
        {
            Resumed?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }
    }
}
