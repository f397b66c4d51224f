/*
 * Immutable snapshot of a logging data block read from a processor, together with that processor's
 * identifying fields. The constructor copies the block into a new array with ToArray, so later
 * changes to the caller's sequence do not reach it, and the block is exposed as a read-only list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
	public class ProcessorLoggingDataRaw
	{
		private readonly int _processorSerialNumber;
		private readonly ProcessorType _processorType;
		private readonly int _processorId;
		/// <summary>
		/// Revision is a byte here, unlike the int used by the device information model, so only 0
		/// to 255 fit.
		/// </summary>
		private readonly byte _processorRevision;
		private readonly DateTime _processorConfigurationModificationTimestamp;
		private readonly int _dspFirmwareVersion;
		private readonly byte[] _loggingDataBlock;

		public int ProcessorSerialNumber => _processorSerialNumber;
		public ProcessorType ProcessorType => _processorType;
		public int ProcessorId => _processorId;
		public byte ProcessorRevision => _processorRevision;
		public DateTime ProcessorConfigurationModificationTimestamp => _processorConfigurationModificationTimestamp;
		public int DspFirmwareVersion => _dspFirmwareVersion;
		public IReadOnlyList<byte> LoggingDataBlock => _loggingDataBlock;

		public ProcessorLoggingDataRaw(int processorSerialNumber, ProcessorType processorType, int processorId, byte processorRevision, DateTime processorConfigurationModificationTimestamp, int dspFirmwareVersion, IEnumerable<byte> loggingDataBlock)
		{
			// Only the block is null-checked; an empty block is accepted and yields a zero-length
			// list.
			if (loggingDataBlock == null) throw new ArgumentNullException(nameof(loggingDataBlock));

			_processorSerialNumber = processorSerialNumber;
			_processorType = processorType;
			_processorId = processorId;
			_processorRevision = processorRevision;
			_processorConfigurationModificationTimestamp = processorConfigurationModificationTimestamp;
			_dspFirmwareVersion = dspFirmwareVersion;
			_loggingDataBlock = loggingDataBlock.ToArray();
		}
	}
}
