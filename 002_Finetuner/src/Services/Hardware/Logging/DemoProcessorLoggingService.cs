/*
 * Produces fixed sample logging data for the logged-in user's medical devices and accepts store
 * requests without doing anything. GetLoggingData builds one response per device. The first device
 * gets the left-side sample values and every later device gets the right-side ones. Program usage
 * percentages come from a random split of 100: GetNextRandomNumber draws it down through the
 * shared maximumPercentage field, and the loop resets that field after each device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Finetuner.Services.UserService;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Logging;

namespace Finetuner.Services.Hardware.Logging
{
    public class DemoProcessorLoggingService : Welsarex.Core.Service, IProcessorLoggingService
    {
        readonly IUserManagementService userManagementService;

        /// <summary>
        /// These are sample durations, with the left values used for index 0 and the right values
        /// for every later index. Daily averages are reported through TotalHours, so 6 h 18 min
        /// becomes 6.3 and 1 h 21 min becomes 1.35.
        /// </summary>
        readonly TimeSpan streamingOverCableTimeSpan = new TimeSpan(hours: 6, minutes: 00, seconds: 0);
        readonly TimeSpan streamingOverAudioLinkLeftProcessorTimeSpan = new TimeSpan(hours: 0, minutes: 43, seconds: 0);
        readonly TimeSpan streamingOverAudioLinkRightProcessorTimeSpan = new TimeSpan(hours: 0, minutes: 47, seconds: 0);
        readonly TimeSpan disconnectedFromImplantLeftProcessorTimeSpan = new TimeSpan(hours: 0, minutes: 34, seconds: 0);
        readonly TimeSpan disconnectedFromImplantRightProcessorTimeSpan = new TimeSpan(hours: 0, minutes: 37, seconds: 0);
        readonly TimeSpan averageUsagePerDayInLeftProcessorTimeSpan = new TimeSpan(hours: 6, minutes: 18, seconds: 0);
        readonly TimeSpan averageUsagePerDayInRightProcessorTimeSpan = new TimeSpan(hours: 6, minutes: 54, seconds: 0);
        readonly TimeSpan speechInNoiseAveragePerDayLeftProcessorTimeSpan = new TimeSpan(hours: 4, minutes: 12, seconds: 0);
        readonly TimeSpan speechInNoiseAveragePerDayRightProcessorTimeSpan = new TimeSpan(hours: 4, minutes: 18, seconds: 0);
        readonly TimeSpan speechInQuietAveragePerDayLeftProcessorTimeSpan = new TimeSpan(hours: 1, minutes: 21, seconds: 0);
        readonly TimeSpan speechInQuietAveragePerDayRightProcessorTimeSpan = new TimeSpan(hours: 1, minutes: 16, seconds: 0);
        readonly int CoilOffEventsAveragePerDayLeftProcessor = 2;
        readonly int CoilOffEventsAveragePerDayRightProcessor = 1;
        /// <summary>
        /// Holds the share of 100 percent still left for the current device. GetNextRandomNumber
        /// lowers it and GetLoggingData restores it, so it carries state between the draws inside
        /// one device's initializer.
        /// </summary>
        int maximumPercentage = 100;
        /// <summary>
        /// Seeded from the current tick count truncated to int, so the values vary between runs.
        /// </summary>
        readonly Random random = new Random((int)DateTime.Now.Ticks);

        public DemoProcessorLoggingService(IUserManagementService userManagementService)
        {
            this.userManagementService = userManagementService;
        }

        /// <summary>
        /// Responses follow the order of GetMedicalDevicesOfLoggedInUser, and an empty device list
        /// returns an empty sequence wrapped in a completed task.
        /// </summary>
        public Task<IEnumerable<GetProcessorsLoggingDataResponse>> GetLoggingData(IEnumerable<string> processorDeviceDescriptors, CancellationToken cancellationToken = default)
        {
            var mds = userManagementService.GetMedicalDevicesOfLoggedInUser().ToList();

            List<GetProcessorsLoggingDataResponse> response = new List<GetProcessorsLoggingDataResponse>();

            for (int i = 0; i < mds.Count; i++)
            {
                // The initializer runs in written order, so programs 1 to 3 draw successive random
                // shares and program 4 receives what is left, making the four total 100. Example:
                // draws of 40 from [0,100), 25 from [0,60) and 10 from [0,35) leave 25 for program
                // 4.
                var item = new GetProcessorsLoggingDataResponse
                {
                    ProcessorDescriptor = mds[i].Descriptor,
                    Data = new ProcessorLoggingData
                    {
                        Program1UsageInPercentage = GetNextRandomNumber(),
                        IsProgram1Active = true,
                        Program2UsageInPercentage = GetNextRandomNumber(),
                        IsProgram2Active = true,
                        Program3UsageInPercentage = GetNextRandomNumber(),
                        IsProgram3Active = true,
                        Program4UsageInPercentage = maximumPercentage,
                        IsProgram4Active = true,
                        TotalStreamingOverCableUsage = streamingOverCableTimeSpan,
                        TotalStreamingOverAudioLinkUsage = i == 0 ? streamingOverAudioLinkLeftProcessorTimeSpan : streamingOverAudioLinkRightProcessorTimeSpan,
                        DisconnectedFromImplant = i == 0 ? disconnectedFromImplantLeftProcessorTimeSpan : disconnectedFromImplantRightProcessorTimeSpan,
                        CoilOffEventsAveragePerDay = i == 0 ? CoilOffEventsAveragePerDayLeftProcessor : CoilOffEventsAveragePerDayRightProcessor,
                        AverageUsagePerDayInHours = i == 0 ? averageUsagePerDayInLeftProcessorTimeSpan.TotalHours : averageUsagePerDayInRightProcessorTimeSpan.TotalHours,
                        SpeechInNoiseAveragePerDayInHours = i == 0 ? speechInNoiseAveragePerDayLeftProcessorTimeSpan.TotalHours : speechInNoiseAveragePerDayRightProcessorTimeSpan.TotalHours,
                        SpeechInQuietAveragePerDayInHours = i == 0 ? speechInQuietAveragePerDayLeftProcessorTimeSpan.TotalHours : speechInQuietAveragePerDayRightProcessorTimeSpan.TotalHours,
                        IsLoggingEnabled = true,
                        IsCorrupted = false
                    }
                };
                response.Add(item);
                // Restores the full 100 so the next device starts a fresh split.
                maximumPercentage = 100;
            }

            return Task.FromResult(response.AsEnumerable());
        }

        /// <summary>
        /// Returns an integer in [0, maximumPercentage) and subtracts it from the remainder. Once
        /// the remainder is 0, Random.Next(0, 0) returns 0, so every later draw for that device is
        /// 0.
        /// </summary>
        private double GetNextRandomNumber()
        {
            int rand = random.Next(0, maximumPercentage);
            maximumPercentage -= rand;
            return rand;
        }

        /// <summary>
        /// Completes at once without storing anything.
        /// </summary>
        public Task StoreLoggingData(long userId, ProcessorLoggingData processorLoggingData, ProcessorLoggingDataRaw processorLoggingDataRaw, CancellationToken cancellationToken = default, int timeout = 1500)
        {
            return Task.CompletedTask;
        }
    }
}
