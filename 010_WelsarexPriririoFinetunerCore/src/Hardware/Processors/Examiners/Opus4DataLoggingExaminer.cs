/*
 * Reads the data-logging area and several descriptor blocks of an Opus 4 processor's EEPROM over
 * I2C and turns the counters into per-day usage figures. GetLoggingDataFrom calls ReadImage, which
 * returns a parsed DataLogOpus4 and a raw ProcessorLoggingDataRaw, and the raw part is returned
 * unchanged on every path. Corruption is checked before the enabled flag, and usage figures are
 * derived only when both checks pass. All averages share one worn-time value in days.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Welsarex.Priririo.Finetuner.Core.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.DataLogging;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Descriptors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Opus4.NonVolatiles;
using Welsarex.Priririo.Finetuner.Core.Hardware.Services;
using Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Common;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Examiners
{
	/// <summary>
	/// Reads the data logging of an Opus 4 processor.
	/// </summary>
	internal class Opus4DataLoggingExaminer
	{
		/// <summary>
		/// Gets logging data (both normalized and raw) from an Opus 4 processor.
		/// </summary>
		/// <param name="processorI2c">The processor i2c object.</param>
		/// <param name="processorDescriptiveDataKeyStore">The processor descriptive data key store object.</param>
		/// <param name="ct">A cancellation token.</param>
		/// <returns>The logging data from the device.</returns>
		internal static (ProcessorLoggingData Normalized, ProcessorLoggingDataRaw Raw) GetLoggingDataFrom(
			IProcessorI2c processorI2c,
			IProcessorDescriptiveDataKeyStore processorDescriptiveDataKeyStore,
			CancellationToken ct = default) {
			var result = ReadImage(processorI2c, processorDescriptiveDataKeyStore, ct);
			var dataLog = result.DataLog;
			var processorLoggingDataRaw = result.ProcessorLoggingData;
			// Any CRC flag on the log areas, any repairable or permanent error, or a CRC error on
			// any program log's switchable setting makes the result a bare corrupted marker with
			// no other field filled in.
			if (dataLog.DataLogCrcError || dataLog.DatalogAlwaysCrcError || dataLog.DatalogSwitchableCrcError ||
			    (dataLog.RepairableErrorDetected || dataLog.PermanentErrorDetected) ||
			    dataLog.ProgramLogs.Any(pl => pl.DatalogSwitchableSettingCrcError)) {
				return (
					new ProcessorLoggingData {
						IsCorrupted = true
					}, processorLoggingDataRaw
				);
			}

			// An intact but disabled log yields only IsLoggingEnabled = false, with every other
			// field left at its default.
			if (!dataLog.IsLoggingEnabled) {
				return (
					new ProcessorLoggingData {
						IsLoggingEnabled = false
					}, processorLoggingDataRaw
				);
			}

			// Worn time is the span from configuration creation to the read, in days, held at 0.1
			// or more: a read 2 hours after creation (about 0.083 days), or one whose clock is
			// behind the creation time, both use 0.1.
			var daysSinceCreationTimeStamp = (dataLog.DataLoggingReadTimeStamp - dataLog.ConfigurationCreationTimeStamp).TotalDays;
			var timeWorn = daysSinceCreationTimeStamp < 0.1
				? 0.1
				: daysSinceCreationTimeStamp;

			Optional<ProcessorUsage> timeImplantHookedUp = (ProcessorUsage)null;
			Optional<ProcessorEventRate> coilOffPerDay = (ProcessorEventRate)null;
			// Coil figures exist only when at least one coil-state counter is non-zero;
			// timeImplantHookedUp takes the coil-off plus power-off counts, and coilOffPerDay
			// rates the coil-off events over the worn time.
			if (dataLog.DlCoilStateCoilOff + dataLog.DlCoilStatePowerOff + dataLog.DlCoilStateCoilOn > 0) {
				timeImplantHookedUp = new ProcessorUsage(dataLog.DlCoilStateCoilOff + dataLog.DlCoilStatePowerOff, timeWorn);
				coilOffPerDay = new ProcessorEventRate(dataLog.DlCoilCoilOffEvents, timeWorn);
			}

			// Average usage adds the processor usage total to the minutes in timeImplantHookedUp,
			// e.g. 600 plus 120 gives 720 minutes spread over timeWorn days.
			var processorUsageAverage = new ProcessorUsage(dataLog.ProcessorUsageTotal +
			                                               (timeImplantHookedUp.HasValue
				                                               ? timeImplantHookedUp.Value.TotalMinutes
				                                               : 0), timeWorn);
			IReadOnlyList<(bool IsActive, double Percentage)> usagePerProgram = GetUsagePerProgram(processorUsageAverage,
				timeImplantHookedUp, dataLog);

			// Scene usage is summed across program logs per scene index; indices 4 and 5 feed the
			// speech-in-quiet and speech-in-noise fields below.
			var auditoryScenes = GetAuditorySceneStatistics(dataLog, timeWorn);
			var auditorySceneUsage = CalculateOverallAverageUsagePerActiveScene(auditoryScenes, timeWorn);

			// Streaming counters convert at 8 minutes per count, so 15 counts become 2 hours;
			// DisconnectedFromImplant uses UsageMinutes of timeImplantHookedUp, while the average
			// above used its TotalMinutes.
			return (new ProcessorLoggingData {
				IsLoggingEnabled = true,
				IsCorrupted = false,
				AverageUsagePerDayInHours = processorUsageAverage.AverageUsagePerDayInHours,
				UsageMinutes = processorUsageAverage.UsageMinutes,
				DisconnectedFromImplant = TimeSpan.FromMinutes(timeImplantHookedUp.HasValue ? timeImplantHookedUp.Value.UsageMinutes : 0),
				CoilOffEventsAveragePerDay = coilOffPerDay.HasValue ? coilOffPerDay.Value.ValuePerDay : 0,
				SpeechInQuietAveragePerDayInHours = auditorySceneUsage[4].AverageUsagePerDayInHours,
				UsageSpeechQuietMinutes = auditorySceneUsage[4].UsageMinutes,
				SpeechInNoiseAveragePerDayInHours = auditorySceneUsage[5].AverageUsagePerDayInHours,
				UsageSpeechNoiseMinutes = auditorySceneUsage[5].UsageMinutes,
				TotalStreamingOverAudioLinkUsage = TimeSpan.FromMinutes(dataLog.UartActivityUsageTotal * 8),
				TotalStreamingOverCableUsage = TimeSpan.FromMinutes(dataLog.DaiActivityUsageTotal * 8),
				IsProgram1Active = usagePerProgram[0].IsActive,
				Program1UsageInPercentage = usagePerProgram[0].Percentage,
				IsProgram2Active = usagePerProgram[1].IsActive,
				Program2UsageInPercentage = usagePerProgram[1].Percentage,
				IsProgram3Active = usagePerProgram[2].IsActive,
				Program3UsageInPercentage = usagePerProgram[2].Percentage,
				IsProgram4Active = usagePerProgram[3].IsActive,
				Program4UsageInPercentage = usagePerProgram[3].Percentage
			}, processorLoggingDataRaw);
		}

		private static IReadOnlyList<IReadOnlyList<ProcessorUsage>> GetAuditorySceneStatistics(DataLogOpus4 dataLog, double timeWorn) {
			return dataLog.ProgramLogs.Select(d => d.ClassificationClassArea.Select(x => new ProcessorUsage(x, timeWorn)).ToList())
				.ToList();
		}

		/// <summary>
		/// Scene count comes from the first program log, so ProgramLogs must not be empty and every
		/// log needs at least that many scenes; scene i sums TotalMinutes over all logs, e.g. 30
		/// and 50 minutes in two programs give 80 minutes for that scene.
		/// </summary>
		private static IReadOnlyList<ProcessorUsage> CalculateOverallAverageUsagePerActiveScene(IReadOnlyList<IReadOnlyList<ProcessorUsage>> overallSceneUsage, double timeWorn) {

			List<ProcessorUsage> auditorySceneUsage = new List<ProcessorUsage>();
			for (int i = 0; i < overallSceneUsage[0].Count; i++) {
				int totalUsageForScene = overallSceneUsage.Sum(u => u[i].TotalMinutes);
				var averageUsagePerDay = new ProcessorUsage(totalUsageForScene, timeWorn);

				auditorySceneUsage.Add(averageUsagePerDay);
			}

			return auditorySceneUsage;
		}

		private static IReadOnlyList<(bool IsActive, double Percentage)> GetUsagePerProgram(
			ProcessorUsage processorUsageAverage,
			Optional<ProcessorUsage> timeImplantHookedUp,
			DataLogOpus4 dataLog) {

			int totalUsageMinutes = processorUsageAverage.TotalMinutes;
			var usagePerProgram = new List<(bool IsActive, double Percentage)>();
			// Programs 1 to 4 are matched by BankNumber and the first matching log supplies
			// UsageTime, e.g. 180 of 720 minutes gives 25 percent. A missing program is inactive
			// at 0, and a present one is active at 0 when total usage is zero.
			for (int program = 1; program < 5; program++) {
				if (dataLog.ProgramLogs.Any(d => d.BankNumber == program)) {
					usagePerProgram.Add(totalUsageMinutes > 0
						? (true, (double)dataLog.ProgramLogs.First(d => d.BankNumber == program).UsageTime / totalUsageMinutes * 100)
						: (true, 0.0));
				}
				else {
					usagePerProgram.Add((false, 0.0));
				}
			}

			// When coil-state data exists, a fifth inactive entry holds the share of
			// timeImplantHookedUp; it is passed to the rounding below, but the caller reads only
			// entries 0 to 3.
			if (timeImplantHookedUp.HasValue) {
				usagePerProgram.Add((false, (double)timeImplantHookedUp.Value.TotalMinutes / totalUsageMinutes * 100));
			}

			// With zero total usage no rounding runs and entries read 0 from the four-element zero
			// array; otherwise RoundDownAndDistribute receives every raw percentage with a target
			// of 100.
			IList<int> roundedPercentage = new int[4];
			if (totalUsageMinutes > 0) {
				roundedPercentage = usagePerProgram.Select(s => s.Percentage).ToList().RoundDownAndDistribute(100);
			}

			var result = new List<(bool IsActive, double Percentage)>();
			for (int i = 0; i < usagePerProgram.Count; i++) {
				result.Add((usagePerProgram[i].IsActive, roundedPercentage[i]));
			}

			return result;
		}

		/// <summary>
		/// Throws ArgumentNullException for a null I2C link and InvalidOperationException when no
		/// creation timestamp is read, so no log is built without one.
		/// </summary>
		private static (DataLogOpus4 DataLog, ProcessorLoggingDataRaw ProcessorLoggingData) ReadImage(
			IProcessorI2c processorI2c,
			IProcessorDescriptiveDataKeyStore processorDescriptiveDataKeyStore,
			CancellationToken ct = default) {
			if (processorI2c == null) {
				throw new ArgumentNullException(nameof(processorI2c));
			}

			// The segment manager and the later descriptor reads all go through this one EEPROM
			// instance over the given I2C link.
			var eeprom = new EepromOpus4 {
				ProcessorI2c = processorI2c
			};
			var dataLoggingManager = new Opus4DatalogSegmentManager(eeprom);

			Stopwatch stopWatch = new Stopwatch();
			stopWatch.Restart();
			var dataLogImage = dataLoggingManager.ReadAllSegmentsOptimized(ct);
			var deviceDescriptor = eeprom.ReadDeviceDescriptor(ct);
			var serialNumber = deviceDescriptor.SerialNumber;
			var processorRevision = deviceDescriptor.Revision;
			var processorType = deviceDescriptor.ProcessorType;
			var trimmingDataBackupBank = eeprom.ReadTrimmingDataBackupBank(ct);
			var processorId = trimmingDataBackupBank.ProcessorId.Get();
			var fwVersion = trimmingDataBackupBank.DspFwVer.Get();
			var switchToProgramEnabled =_convertSwitchProgramEnabled(eeprom.ReadSystemBankMetadata(ct));
			var isReprogrammable = GetReprogrammableValue(eeprom, ct);
			var creationTimeStamp = ReadCreationDateTime(eeprom, processorDescriptiveDataKeyStore, ct);
			if (creationTimeStamp == null) {
				throw new InvalidOperationException("CreationTimeStamp is null, something went wrong while trying to read it from the eeprom");
			}

			stopWatch.Stop();
			PortableLogger.Instance.Info(nameof(GetLoggingDataFrom), $"{nameof(Opus4)} ,Read Image in: {stopWatch.Elapsed.TotalSeconds} s");

			// The host's current local time is passed as the first timestamp, beside the creation
			// timestamp read from the EEPROM.
			var dataLog = DataLogOpus4.CreateDataLogOpus4(
				DateTime.Now, creationTimeStamp.Value, isReprogrammable, switchToProgramEnabled, dataLoggingManager.DataLoggingEeprom,
				dataLoggingManager.DataLoggingEepromValid, dataLoggingManager.DataLoggingAlways,
				dataLoggingManager.IsDataLoggingAlwaysValid, dataLoggingManager.DataLoggingSwitchable,
				dataLoggingManager.IsDataLoggingSwitchableValid,
				dataLoggingManager.DataLoggingSwitchableSetting,
				dataLoggingManager.DataLoggingSwitchableSettingsValid);
			var processorLoggingData = new ProcessorLoggingDataRaw(serialNumber, processorType, processorId, processorRevision,
				creationTimeStamp.Value, fwVersion, dataLogImage);
			return (dataLog, processorLoggingData);
		}

		/// <summary>
		/// Reads three bytes of the switch NVUX page in the non-volatile area and returns bit 6 of
		/// the third byte, as GetBitValue numbers it.
		/// </summary>
		private static bool GetReprogrammableValue(Eeproms.Eeprom eeprom, CancellationToken ct) {
			var nvux = eeprom.Read(OpusCompanyAreaSegments.NonVolatiles + CompanyAreaPageNumbers.NonVolatiles.SwitchNvux, 3, ct);
			return nvux[2].GetBitValue(6);
		}

		/// <summary>
		/// Copies entries 1 to 4 of SwitchToProgramEnabled into positions 0 to 3, so position i
		/// stands for program i + 1 and entry 0 is dropped.
		/// </summary>
		private static bool[] _convertSwitchProgramEnabled(SystemBankMetadata systemBankMetadata) {
			var switchProgramEnabled = new bool[4];
			for (int i = 0; i < 4; i++) {
				switchProgramEnabled[i] = systemBankMetadata.SwitchToProgramEnabled[i + 1];
			}

			return switchProgramEnabled;
		}

		/// <summary>
		/// The patient descriptor starts with a 4-byte length, and the second read fetches header
		/// and body together, e.g. a length of 60 means 64 bytes. The key store task is waited on
		/// synchronously through Result.
		/// </summary>
		private static DateTime? ReadCreationDateTime(Eeproms.Eeprom eeprom, IProcessorDescriptiveDataKeyStore processorDescriptiveDataKeyStore,
			CancellationToken ct) {
			var lengthBytes = eeprom.Read(OpusCompanyAreaSegments.DeviceDescriptors + CompanyAreaPageNumbers.DeviceDescriptors.PatientDescriptor,
				4, ct);
			var length = 4 + lengthBytes.ToNumber(false);
			var encryptedDataCreationTimestamp = eeprom.Read(OpusCompanyAreaSegments.DeviceDescriptors +
			                                                 CompanyAreaPageNumbers.DeviceDescriptors.PatientDescriptor, length, ct);
			var keyStore = processorDescriptiveDataKeyStore.GetAsymmetricKeyStore(ct).Result;
			return DescriptiveDataUtility.GetDataCreationTimestamp(encryptedDataCreationTimestamp, keyStore);
		}

	}
}
