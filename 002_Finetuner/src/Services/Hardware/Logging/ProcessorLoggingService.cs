/*
 * Reads processor logging data through the hardware manager's device manager and records stored
 * datalogs both in local settings and on the backend. StoreLoggingData looks up the local entry
 * for the same user, processor serial number and processor type in Settings.ProcessorDatalogs. It
 * stores and uploads a new record only when no such entry exists or the entry is more than twelve
 * hours old. The local list is saved before the upload is attempted, and upload failures are
 * swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Finetuner.Helpers;
using Finetuner.Models;
using Finetuner.Services.DataStorage;
using Finetuner.Services.DataStorage.RestService;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.HardwareManager.Logging;
using Dradedor.Core.CommonTypes;
using Newtonsoft.Json;

namespace Finetuner.Services.Hardware.Logging
{
    public class ProcessorLoggingService : Welsarex.Core.Service, IProcessorLoggingService
    {
        /// <summary>
        /// Minimum age in hours of the stored entry before a new datalog is stored and uploaded.
        /// The comparison is strict, so exactly 12 hours is not enough.
        /// </summary>
        const int timeInterval = 12;
        const int backendTimeoutInterval = 2000;

        public Task<IEnumerable<GetProcessorsLoggingDataResponse>> GetLoggingData(IEnumerable<string> processorDeviceDescriptors, CancellationToken cancellationToken = default)
        {
            var loggingDataTask = HardwareManagerService.Instance.GetDeviceManager(false).GetProcessorsLoggingData(processorDeviceDescriptors, cancellationToken);
            return loggingDataTask;
        }

        public async Task StoreLoggingData(long userId, ProcessorLoggingData processorLoggingData, ProcessorLoggingDataRaw processorLoggingDataRaw, CancellationToken cancellationToken = default, int timeout = 1500)
        {
            // The record starts with an empty DatalogBlock, and the raw block is attached only
            // after the local list is saved.
            ProcessorDatalog newProcessorDatalog = new ProcessorDatalog
            {
                UserId = userId,
                ProcessorType = processorLoggingDataRaw.ProcessorType,
                ProcessorSerialNumber = processorLoggingDataRaw.ProcessorSerialNumber,
                ProcessorId = processorLoggingDataRaw.ProcessorId,
                ProcessorRevision = processorLoggingDataRaw.ProcessorRevision,
                ProcessorConfigurationModificationTimestamp = processorLoggingDataRaw.ProcessorConfigurationModificationTimestamp,
                ProcessorEnabledPrograms = new bool[] { processorLoggingData.IsProgram1Active, processorLoggingData.IsProgram2Active, processorLoggingData.IsProgram3Active, processorLoggingData.IsProgram4Active },
                DspFirmwareVersion = processorLoggingDataRaw.DspFirmwareVersion,
                DatalogBlock = new byte[] { },
                Timestamp = DateTime.UtcNow
            };

            bool shouldStore = true;

            // retrieve storage
            List<ProcessorDatalog> processorDatalogs = Settings.ProcessorDatalogs?.ToList();

            // A null list from Settings starts a new one holding only this record. Otherwise
            // ToList gives a copy that is edited here and written back as a whole.
            if (processorDatalogs == null)
            {
                processorDatalogs = new List<ProcessorDatalog>();
                processorDatalogs.Add(newProcessorDatalog);
            }
            else
            {
                var lastProcessorDatalog = processorDatalogs.FirstOrDefault(p => p.UserId == userId && p.ProcessorSerialNumber == processorLoggingDataRaw.ProcessorSerialNumber && p.ProcessorType == processorLoggingDataRaw.ProcessorType);
                if (lastProcessorDatalog != null)
                {
                    var timeDelta = newProcessorDatalog.Timestamp - lastProcessorDatalog.Timestamp;
                    // Example: a last entry at 08:00 UTC and a call at 19:00 give 11 hours, so
                    // nothing is stored or sent. At 20:30 the 12.5 hours exceed the interval, and
                    // every matching entry is replaced by the new one.
                    if (timeDelta > TimeSpan.FromHours(timeInterval))
                    {
                        processorDatalogs.RemoveAll(p => p.UserId == userId && p.ProcessorSerialNumber == processorLoggingDataRaw.ProcessorSerialNumber && p.ProcessorType == processorLoggingDataRaw.ProcessorType);
                        processorDatalogs.Add(newProcessorDatalog);
                    }
                    else
                        shouldStore = false;
                }
                else
                {
                    processorDatalogs.Add(newProcessorDatalog);
                }
            }

            // A skipped call returns before both the local save and the backend upload.
            if (!shouldStore)
                return;

            // store
            Settings.ProcessorDatalogs = processorDatalogs;

            // The block is set after the list is handed to Settings. The JSON sent below is
            // serialized from this same object and includes the full block.
            newProcessorDatalog.DatalogBlock = processorLoggingDataRaw.LoggingDataBlock.ToArray();

            try
            {
                // A missing connection is raised as an exception so it reaches the same catch as
                // send failures. The new timestamp is already saved locally, so calls within the
                // next twelve hours return early even if this upload failed.
                if (!await RestService.Instance.IsConnected())
                    throw new InvalidOperationException("No connection. Aborting request to send the processor log to the backend.");

                // The upload is bounded by the caller's cancellation token and by
                // backendTimeoutInterval.
                await RestService.Instance.AddMedicalData(userId, JsonConvert.SerializeObject(newProcessorDatalog))
                    .WithCancellation(cancellationToken)
                    .WithTimeout(backendTimeoutInterval);
            }
            catch (Exception)
            {
                // ignored
                //Bad/No internet connection, we can't do anything until we have a solid connection.
            }
        }
    }
}
