/*
 * Extension methods on EepromOpus4 that each read one fixed region, addressed as a segment base
 * plus a page number, and turn the bytes into a typed object.
 */
using System.Threading;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Eeproms;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.ParameterSets;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Losgs;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Opus4.NonVolatiles;
using NonVolatiles = Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Opus4.NonVolatiles;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus4.Eeprom.Memories.Losgs.BankMetadata;
using Dradedor.Legacy.Core.Hardware.Processors.Asp2;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Services
	{
	internal static class ProcessorUtility
	{
		/// <summary>
		/// Reads as many bytes as a fresh DeviceDescriptor reports for Size, then loads the
		/// descriptor from that image.
		/// </summary>
		internal static DeviceDescriptor ReadDeviceDescriptor(this EepromOpus4 eeprom, CancellationToken ct = default(CancellationToken))
		{
			var deviceDescriptor = new DeviceDescriptor();
			deviceDescriptor.SetFromImage(eeprom.Read(OpusCompanyAreaSegments.DeviceDescriptors + CompanyAreaPageNumbers.DeviceDescriptors.DeviceDescriptor, deviceDescriptor.Size, ct));
			return deviceDescriptor;
		}

		/// <summary>
		/// Reads the fixed Opus 4 system-bank size from the system-bank metadata page and lets
		/// Asp2Assembler disassemble it.
		/// </summary>
		internal static SystemBankMetadata ReadSystemBankMetadata(this EepromOpus4 eeprom, CancellationToken ct = default(CancellationToken))
		{
			return Asp2Assembler.DisassembleAsicSystemBankImage(eeprom.Read(OpusCompanyAreaSegments.DeviceDescriptors + CompanyAreaPageNumbers.DeviceDescriptors.SystemBankMetaData, SystemMetaBanks.Opus4.SystemBankSizeInBytes, ct));
		}

		/// <summary>
		/// Length in addresses is the bank's bit size divided by the configured bits per address,
		/// using integer division, e.g. 256 bits at 8 bits per address read 32 addresses.
		/// </summary>
		internal static TrimmingDataBackupBank ReadTrimmingDataBackupBank(this EepromOpus4 eeprom, CancellationToken ct = default(CancellationToken))
		{
			var backupBank = new TrimmingDataBackupBank();
			backupBank.SetFromImage(eeprom.Read(NonVolatiles.OpusCompanyAreaSegments.NonVolatiles + NonVolatiles.OpusBackupAreaPageNumbers.TrimmingDataBackupBank, backupBank.SizeInBits() / Settings.Default.Asp2BitsPerAddress, ct), true);
			return backupBank;
		}
	}
}
