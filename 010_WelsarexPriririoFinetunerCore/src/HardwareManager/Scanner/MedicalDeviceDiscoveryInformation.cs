using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
	/// <summary>
	/// Information object about an device that is either discovered or has gone.
	/// </summary>
	public class MedicalDeviceDiscoveryInformation
	{
		/// <summary>
		/// Id of the device
		/// </summary>
		public string Id { set; get; }
		/// <summary>
		/// The type of the device
		/// </summary>
		public MedicalDeviceType DeviceType { set; get; }
		/// <summary>
		/// The discovered side.
		/// </summary>
		public Side Side { set; get; }
		/// <summary>
		/// The discovered parent device
		/// </summary>
		public string ParentDeviceId { set; get; }
		/// <summary>
		/// Includes every property by name so discovered and gone entries can be compared in logs.
		/// ParentDeviceId is empty in the text when no parent is set.
		/// </summary>
		public override string ToString()
		{
			return $"{nameof(MedicalDeviceDiscoveryInformation)}: {nameof(Id)}={Id}, {nameof(DeviceType)}={DeviceType}, {nameof(Side)}={Side}, {nameof(ParentDeviceId)}={ParentDeviceId}";

		}
	}
}
