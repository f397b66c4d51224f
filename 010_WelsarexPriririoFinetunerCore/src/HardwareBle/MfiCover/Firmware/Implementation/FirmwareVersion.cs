/*
 * Decodes a 46-byte version structure into an id string and a dotted version string, and compares
 * instances by those two strings. A leading zero byte means "No image" with an empty id. Otherwise
 * the first 39 bytes are a UTF-8 id, followed by a little-endian 16-bit version word. The
 * parameterless constructor marks both values "INVALID".
 */
using System;
using System.Text;
using Arendi.DotNETLibrary.Utility;

namespace Welsarex.Priririo.Finetuner.Core.HardwareBle.MfiCover.Firmware.Implementation
{
	public class FirmwareVersion
	{
		private readonly string imageId;
		private readonly string imageVersion;

		public string ImageId => imageId;
		public string ImageVersion => imageVersion;

		public FirmwareVersion()
		{
			imageVersion = "INVALID";
			imageId = "INVALID";
		}

		/// <summary>
		/// Length comes from the array, so this constructor accepts only arrays of exactly 46
		/// bytes.
		/// </summary>
		public FirmwareVersion(byte[] data) : this(data, 0, data.Length) { }

		public FirmwareVersion(byte[] data, uint offset, int length)
		{
			if (length != 46)
			{
				throw new ArgumentException($"Malformed or invalid download-header version structure: length mismatch ({data.Length})");
			}


			if (data[offset] == 0)
			{
				imageVersion = "No image";
				imageId = "";
				return;
			}

			imageId = Encoding.UTF8.GetString(data, (int)offset, 39);
			offset += 39;

			var verValue = BufferAccess.ReadUInt16LittleEndian(data, (int)offset);
			imageVersion = VersionToString(verValue);
		}

		private string VersionToString(int verValue)
		{
			// Example: 0x2305 gives (0x2305 >> 13) & 0x1F = 1, (0x23) & 0x1F = 3 and 0x05 = 5, so
			// "1.3.5".
			return $"{(verValue >> 13) & 0x1F}.{(verValue >> 8) & 0x1F}.{verValue & 0xFF}";
		}

		public override string ToString()
		{
			return ImageId + " version " + ImageVersion;
		}

		protected bool Equals(FirmwareVersion other)
		{
			return string.Equals(ImageId, other.ImageId) && string.Equals(ImageVersion, other.ImageVersion);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Types must match exactly, so an instance of a derived type is never equal to a base
			// instance.
			if (obj.GetType() != GetType()) return false;
			return Equals((FirmwareVersion)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				return ((ImageId != null ? ImageId.GetHashCode() : 0) * 199) ^ (ImageVersion != null ? ImageVersion.GetHashCode() : 0);
			}
		}
	}
}
