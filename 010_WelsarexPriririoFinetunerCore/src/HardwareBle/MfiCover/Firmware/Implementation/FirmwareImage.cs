/*
 * Parses one firmware image from a file buffer, starting at a given offset, and advances that
 * offset past the image. It reads a header of little-endian offsets and rebases them onto the
 * buffer. It then reads the version and device id at the image offset. Only when the image starts
 * at offset 0 does it also read the FOTA service Uuid. The tail header supplies the build id and a
 * length that, plus 112, sizes ImageData. CheckForBounds throws FotaException with ImageError
 * before the guarded reads.
 */
using System;
using System.Linq;
using System.Text;
using Arendi.BleLibrary;
using Arendi.DotNETLibrary.Utility;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
	public class FirmwareImage
	{
		private FirmwareVersion version;
		private byte[] deviceId;
		private byte[] imageData;
		private byte[] buildId;
		private Uuid fotaServiceUuid;
		private const int ReservedLength = 64;

		public FirmwareVersion Version
		{
			get => version;
			private set => version = value;
		}

		public byte[] DeviceId
		{
			get => deviceId;
			private set => deviceId = value;
		}

		public byte[] ImageData
		{
			get => imageData;
			private set => imageData = value;
		}

		public byte[] BuildId
		{
			get => buildId;
			private set => buildId = value;
		}

		public Uuid FotaServiceUuid
		{
			get => fotaServiceUuid;
			private set => fotaServiceUuid = value;
		}

		public void Parse(byte[] fileData, ref uint offset)
		{
			var prevOffset = offset;
			// Only an image starting at the very beginning of the buffer reads the extra section
			// holding FotaServiceUuid.
			var standAlone = (offset == 0);
			var magicValue = BufferAccess.ReadUInt32LittleEndian(fileData, (int)offset);
			offset += 4;

			var decryptionOffset = BufferAccess.ReadUInt32LittleEndian(fileData, (int)offset);
			offset += 4;
			offset += 12;
			var firmwareImageOffset = BufferAccess.ReadUInt32LittleEndian(fileData, (int)offset);
			offset += 4;
			var buildIdOffset = BufferAccess.ReadUInt32LittleEndian(fileData, (int)offset);
			offset += 4;

			// The top bit is masked off, and the header offsets are rebased from this base onto
			// the image start. Example: prevOffset 0x1000, decryptionOffset 0x80000100 and
			// firmwareImageOffset 0x140 give 0x140 - 0x100 + 0x1000 = 0x1040.
			var relativeOffset = decryptionOffset & 0x7FFFFFFFu;
			var firmwareImageOffsetActual = firmwareImageOffset - relativeOffset + prevOffset;
			var buildIdOffsetActual = buildIdOffset - relativeOffset + prevOffset;

			offset = firmwareImageOffsetActual;
			CheckForBounds(fileData, offset, 20, "download-header");
			Version = new FirmwareVersion(fileData, offset, 46);
			offset += 46;

			DeviceId = new byte[22];
			Array.Copy(fileData, (int)firmwareImageOffsetActual + 46, DeviceId, 0, 22);
			offset += 22;

			if (standAlone)
			{
				var sectionCount = BufferAccess.ReadUInt32LittleEndian(fileData, (int)offset);
				offset += 4;

				offset += 112;
				var fotaUuidArray = new byte[22];
				Array.Copy(fileData, (int)offset, fotaUuidArray, 0, 22);
				// The bytes are reversed before building the Uuid, so the file stores them in the
				// opposite order to the Uuid constructor.
				FotaServiceUuid = new Uuid(fotaUuidArray.Reverse().ToArray());
				offset += 22;

				var fotaStringLength = BufferAccess.ReadUInt16LittleEndian(fileData, (int)offset);
				offset += 2;
				var stackId = Encoding.UTF8.GetString(fileData, (int)offset, fotaStringLength);
			}

			offset = buildIdOffsetActual;
			CheckForBounds(fileData, offset, 32, "tail-header");

			var length = BufferAccess.ReadUInt32LittleEndian(fileData, (int)offset);
			length += 112;
			offset += 4;

			BuildId = new byte[33];
			Array.Copy(fileData, (int)offset, BuildId, 0, 33);
			// A zero header length checks that the whole image, prevOffset + length, lies inside
			// fileData before it is copied.
			CheckForBounds(fileData, prevOffset + length, 0, "digital-signature");
			ImageData = new byte[length];
			Array.Copy(fileData, (int)prevOffset, ImageData, 0, (int)length);
			// offset becomes the end of the image, prevOffset + length.
			offset = prevOffset + length;

			// This always adds between 1 and 364 bytes, so an offset already on a multiple still
			// moves a full block. Example: 1000 % 364 = 272, giving 1000 + 92 = 1092. 728 goes to
			// 1092 as well.
			offset += 364 - offset % 364;
		}

		private void CheckForBounds(byte[] fileData, uint checkOffset, int headerLength, string sectionName)
		{
			if (checkOffset + headerLength > fileData.Length)
			{
				throw new FotaException($"Read out of bounds: could not read {sectionName} at offset {checkOffset}", FotaStatus.ImageError);
			}
		}
	}
}
