using System;
using Dradedor.Core.Hardware.Contracts.DeviceBackup;
using Dradedor.Core.Hardware.Contracts.Processors;

namespace Dradedor.Core.Hardware.Constraints
{
	internal static class ProcessorBackupConstraints
	{
		/// <summary>
		/// Only Full backups (the kind the backup service takes) can be restored. Every other type throws.
		/// </summary>
		public static void ValidateBackupType(ProcessorBackupType backupType)
		{
			// Device backups can be restored only for the 'Full' type, currently
			if(backupType != ProcessorBackupType.Full)
			{
				throw new ArgumentException($"Backup type '{backupType}' is not supported for restoring.");
			}
		}

		/// <summary>
		/// Throws only when the type differs and the serial number matches. A differing type with a
		/// different serial passes, as does any backup with the same type.
		/// </summary>
		public static void ValidateProcessorInformation(ProcessorInformation backupProcessorInformation,
			ProcessorInformation targetProcessorInformation)
		{
			// Restoring is not possible between two processors WITHOUT the same processor type
			// and additionally if the serial number is the same.
			if(backupProcessorInformation.Type != targetProcessorInformation.Type &&
			   backupProcessorInformation.SerialNumber == targetProcessorInformation.SerialNumber)
			{
				throw new ArgumentException("Backup is not suitable for the given processor.");
			}
		}
	}
}
