using System;
using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.Contracts.DeviceBackup
{
	/// <summary>
	///     A container class for a processor backup. It contains images (from different memory regions) and
	///     some identifier information.
	/// </summary>
	public class ProcessorBackup
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="ProcessorBackup"/> class.
		/// 	Note that the date and time at which the object is created will be set as the backup's timestamp.
		/// </summary>
		/// <param name="images">A collection of memory images containing the processor's full state.</param>
		/// <param name="type">The type of the backup.</param>
		/// <param name="processorInformation">Information about the processor that will be backedup.</param>
		/// <seealso cref="Timestamp" />
		/// <seealso cref="ProcessorBackupType.TransferProcessor" />
		public ProcessorBackup(List<Image> images, ProcessorBackupType type, ProcessorInformation processorInformation)
		{
			// The timestamp is local time from DateTime.Now. Comparing it with a timestamp
			// restored through the other constructor, which may be UTC, needs care about
			// DateTimeKind. Each call gives a new random identity, so an identical backup made
			// twice is never equal by Identity.
			this.Images = images;
			this.Timestamp = DateTime.Now;
			this.Type = type;
			this.ProcessorInformation = processorInformation;
			this.Identity = Guid.NewGuid();
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="ProcessorBackup"/> class.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <param name="images">A collection of memory images containing the processor's full state.</param>
		/// <param name="type">The type of the backup.</param>
		/// <param name="processorInformation">Information about the processor that will be backedup.</param>
		/// <param name="timeStamp">The time stamp.</param>
		/// <seealso cref="Timestamp" />
		/// <seealso cref="ProcessorBackupType.TransferProcessor" />
		public ProcessorBackup(Guid identity, List<Image> images, ProcessorBackupType type, 
			ProcessorInformation processorInformation, DateTime timeStamp)
		{
			// Used to rebuild a stored backup. The identity and timestamp are taken as given and
			// not regenerated, so round-tripping keeps the same values.
			this.Images = images;
			this.Timestamp = timeStamp;
			this.Type = type;
			this.ProcessorInformation = processorInformation;
			this.Identity = identity;
		}

		/// <summary>
		///     Gets the unique identifier of this backup.
		/// </summary>
		public Guid Identity { get; }

		/// <summary>
		///		Gets the type of the backup.
		/// </summary>
		public ProcessorBackupType Type { get; }

		/// <summary>
		///		Gets the information about the processor.
		/// </summary>
		public ProcessorInformation ProcessorInformation { get; }

		/// <summary>
		/// 	Gets the date and time at which the device backup is created. The date and time will be provided using
		///     the device's local time. It's also possible to use UTC date-time.
		/// </summary>
		/// <value>
		/// 	The time of the backup.
		/// </value>
		public DateTime Timestamp { get; }

		/// <summary>
		///     Holds the collection of the images captured from the processor.
		/// </summary>
		public List<Image> Images { get; }
	}
}
