/*
 * Fabricates battery readings instead of talking to hardware: about a quarter of calls fail, and
 * each success reports a percentage one higher than the last.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3
{
    public class Button3BatteryInformationDemoService : IButton3BatteryInformationService
    {
        /// <summary>
        /// Static, so every instance shares one counter; it runs from 0 to 99 and then wraps back
        /// to 0.
        /// </summary>
        private static int _batteryInformation;

        public Task<Button3BatteryInformation> Get(string processorDescriptor, string serialNumber, CancellationToken cancellationToken = default)
        {
            var random = new Random(DateTime.Now.Millisecond);

            if (random.NextDouble() <= 0.25)
            {
                // A plain Exception rather than Button3BatteryReadException, so the view model
                // shows the troubleshoot text but does not mark the row reloadable.
                throw new Exception();
            }

            var currentStatus = new Button3BatteryInformation(_batteryInformation, TimeSpan.FromHours(150 * random.NextDouble()), false);
            _batteryInformation++;

            if (_batteryInformation >= 100)
                _batteryInformation = 0;

            return Task.FromResult(currentStatus);
        }
    }
}
