using System;
using Dradedor.Core.Hardware.Contracts.Coils;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Hardware.Contracts.DeviceBackup
{
	/// <summary>
	///		Represents a backup of hardware including the processor and the processor coil as well as identifying information.
	/// </summary>
	public class HardwareBackup
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="HardwareBackup"/> class.
		/// </summary>
		/// <param name="processorBackupIdentity">A unique identifier for the processor backup.</param>
		public HardwareBackup(Guid processorBackupIdentity)
			: this(Guid.NewGuid(), processorBackupIdentity, null)
		{
		}

		/// <summary>
		///		Initializes a new instance of the <see cref="HardwareBackup"/> class.
		/// </summary>
		/// <param name="processorBackupIdentity">A unique identifier for the processor backup.</param>
		/// <param name="coilInformation">The processor coil information. This information might not be available if the backup is not created while the coil is connected. This is the reason why this argument is 'Optional'.</param>
		public HardwareBackup(Guid processorBackupIdentity, ProcessorCoilInformation coilInformation)
			: this(Guid.NewGuid(), processorBackupIdentity, coilInformation)
		{
		}

		/// <summary>
		///		Initializes a new instance of the <see cref="HardwareBackup"/> class.
		/// </summary>
		/// <param name="identity">A unique identifier for the backup.</param>
		/// <param name="processorBackupIdentity">A unique identifier for the processor backup.</param>
		/// <param name="processorCoilInformation">The processor coil information. This information might not be available if the backup is not created while the coil is connected. This is the reason why this argument is 'Optional'.</param>
		public HardwareBackup(Guid identity, Guid processorBackupIdentity, ProcessorCoilInformation processorCoilInformation)
		{
			// The shorter constructors create a new random Identity, so two backups of the same
			// processor backup never share an identity unless this constructor is called with an
			// explicit one. A null coil information is stored as an empty Optional.
			this.Identity = identity;
			this.ProcessorBackupIdentity = processorBackupIdentity;
			this.ProcessorCoilInformation = processorCoilInformation;
		}

		/// <summary>
		///		Gets the unique identifier of the backup.
		/// </summary>
		public Guid Identity { get; }

		/// <summary>
		///		Gets the unique identifier of the processor backup.
		/// </summary>
		public Guid ProcessorBackupIdentity { get; }

		/// <summary>
		///		Gets the processor coil information. This information might not be available if the backup is not created while the coil is connected.<para> This is the reason why this property is 'Optional'. </para>
		/// </summary>
		public Optional<ProcessorCoilInformation> ProcessorCoilInformation { get; }
	}
}
