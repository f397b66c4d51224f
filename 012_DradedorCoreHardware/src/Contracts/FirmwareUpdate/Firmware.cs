using System.Collections.Generic;
using Dradedor.Core.Hardware.Contracts.HardwareAccess;

namespace Dradedor.Core.Hardware.Contracts.FirmwareUpdate
{
	/// <summary>
	///		This class holds the information about a firmware.
	/// </summary>
	public class Firmware
	{
		/// <summary>
		///		Initializes a new instance of the <see cref="Firmware"/> class.
		/// </summary>
		/// <param name="description">A innformation text describing the firmware.</param>
		/// <param name="cipherImage">The cipher image.</param>
		/// <param name="firmwareType">A firmware type identifier.</param>
		/// <param name="targetVersion">A version number of the target.</param>
		/// <param name="sourceDeviceRevisions">Contains all source revision, the target device must have to make update possible. If no values are given, any device revisions can be updated.</param>
		/// <param name="targetDeviceRevision">A revision number of the target device after the update is completed.</param>
		/// <param name="targetDevices">The identities of the devices to perform the update.</param>
		public Firmware(string description, byte[] cipherImage, FirmwareType firmwareType, int targetVersion, IList<int> sourceDeviceRevisions, int targetDeviceRevision, List<IDeviceDescriptor> targetDevices)
		{
			// All arguments are stored by reference without null checks or copies. The image array
			// and both lists stay shared with the caller. An empty SourceDeviceRevisions list
			// means any device revision may be updated, so passing null is not the same as passing
			// an empty list. Code reading it has to decide how to treat null.
			this.CipherImage = cipherImage;
			this.FirmwareType = firmwareType;
			this.Description = description;
			this.TargetVersion = targetVersion;
			this.TargetDeviceRevision = targetDeviceRevision;
			this.SourceDeviceRevisions = sourceDeviceRevisions;
			this.TargetDevices = targetDevices;
		}

		/// <summary>
		///		Gets the firmware type.
		/// </summary>
		/// <value>
		///		A value of the enumeration type <see cref="FirmwareType"/>.
		/// </value>
		public FirmwareType FirmwareType { get; }

		/// <summary>
		///		Gets the cipher image.
		/// </summary>
		/// <value>
		///		An array of bytes including the encrypted firmware.
		/// </value>
		public byte[] CipherImage { get; }

		/// <summary>
		///		Gets the target devices of the firmware update.
		/// </summary>
		/// <value>
		///		A List of device identities.
		/// </value>
		public List<IDeviceDescriptor> TargetDevices { get; }

		/// <summary>
		///		Gets the target version.
		/// </summary>
		/// <value>
		///		An integer value.
		/// </value>
		public int TargetVersion { get; }

		/// <summary>
		///		Gets the target device revision.
		/// </summary>
		/// <value>
		///		An integer value.
		/// </value>
		public int TargetDeviceRevision { get; }

		/// <summary>
		///		Gets the source revisions.
		/// </summary>
		/// <value>
		///		A list of integer values including all source revision numbers which are allowed to update.
		/// </value>
		public IList<int> SourceDeviceRevisions { get; }

		/// <summary>
		///		Gets the description.
		/// </summary>
		/// <value>
		/// An information text.
		/// </value>
		public string Description { get; }
	}
}
