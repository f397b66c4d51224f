/*
 * Reads identifying data from one processor over an I2C session and returns it as a
 * ProcessorCached object. Read opens a session and reads the device descriptor to learn the
 * processor type. The factory then builds a processor of that type, which reads device, side,
 * patient and remote-control data into one container through the same session. The built processor
 * and the session are both disposed before Read returns, and every async call is blocked on.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Welsarex.Core;
using Welsarex.Priririo.Finetuner.Core.Hardware;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets;
using Welsarex.Priririo.Finetuner.Core.Common;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
	/// <summary>
	/// Reads a processor from device
	/// </summary>
	public class FinetunerProcessorReader : IFinetunerProcessorReader
	{
		readonly IProcessorFactory _processorFactory; // Used only by processor reader
		readonly IProcessorI2cSessionCreator _processorI2CSessionCreator; // Used only by processor reader

		public FinetunerProcessorReader(IProcessorI2cSessionCreator processorI2cSessionCreator, IProcessorFactory processorFactory)
		{
			_processorI2CSessionCreator = processorI2cSessionCreator ?? throw new ArgumentNullException(nameof(processorI2cSessionCreator));
			_processorFactory =
				processorFactory ?? throw new ArgumentNullException(nameof(processorFactory));
		}

		/// <summary>
		/// Reads a processor from the device
		/// </summary>
		public IProcessor Read(int processorId, CancellationToken cancellationToken = default(CancellationToken))
		{
			var stopWatch = new Stopwatch();
			stopWatch.Restart();
			// Stays Unknown if the descriptor read fails, because both catches only log; the
			// factory is then asked for an Unknown processor and reading still goes on.
			var processorType = ProcessorType.Unknown;
			using (var processorSession = _processorI2CSessionCreator.Create(cancellationToken))
			{
				try
				{
					// .Result blocks until the read finishes and wraps any failure in an
					// AggregateException, which the first catch unpacks.
					var deviceDescriptor = processorSession.ReadDeviceDescriptorAsync(processorId, cancellationToken).Result;
					processorType = deviceDescriptor.ProcessorType;
					PortableLogger.Instance.Debug(GetType().Name, $"Identified processor as: {deviceDescriptor}");
				}
				catch (AggregateException ae)
				{
					foreach (var e in ae.InnerExceptions)
					{
						PortableLogger.Instance.Error(GetType().Name, "Error in FinetunerProcessorReader::Read: " + e.Message + " " + e.StackTrace);
					}
				}
				catch (Exception e)
				{					
					PortableLogger.Instance.Error(GetType().Name, "Error in FinetunerProcessorReader::Read: " + e.Message + " " + e.StackTrace);					
				}				

				IProcessor resultSoftwareLayer = null;
				using (var processor = _processorFactory.Create(processorType, processorId))
				{
					// The processor reads through the session that is already open, and that
					// session outlives the processor's using block.
					processor.Eeprom.ProcessorI2c = processorSession;
					var dataToRead = new DataContainer
					{
						new ProcessorDeviceInformation(),
						new ProcessorSideInformation(),
						new ProcessorPatientInformation(),
						new ProcessorEnabledRemoteControlCommands()
					};
					var result = processor.ReadData(dataToRead, cancellationToken).Result;
					// A false result leaves resultSoftwareLayer null, so the caller gets null and
					// no timing is logged.
					if (result)
					{						
						PortableLogger.Instance.Info(GetType().Name, dataToRead.ToString());
						// Named after the device type in the data just read, then filled by
						// writing the same container into it through IDataExchange; Wait throws if
						// the token is cancelled.
						resultSoftwareLayer = new ProcessorCached(dataToRead.FindService<IProcessorDeviceInformation>().Type.ToString(), "");
						((IDataExchange) resultSoftwareLayer).WriteData(dataToRead, cancellationToken).Wait(cancellationToken);
					}
				}
				stopWatch.Stop();
				if (resultSoftwareLayer != null)
				{
					PortableLogger.Instance.Info(GetType().Name, $"FinetunerProcessorReaderStatistic: {stopWatch.Elapsed.TotalMilliseconds / 8.0} milliseconds per processor read");
				}

				return resultSoftwareLayer;
			}
		}
	}
}
