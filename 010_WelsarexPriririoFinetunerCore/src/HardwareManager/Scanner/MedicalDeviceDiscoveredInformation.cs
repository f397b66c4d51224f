using Welsarex.Priririo.Finetuner.Core.Hardware;

namespace Welsarex.Priririo.Finetuner.Core.HardwareManager.Scanner
{
	/// <summary>
	/// Information of an discovered medical device
	/// </summary>
	public class MedicalDeviceDiscoveredInformation
	{
		/// <summary>
		/// Descriptor of the device
		/// </summary>
		public string Descriptor { set; get; }
		/// <summary>
		/// The discovered device
		/// </summary>
		public IMedicalDevice Device { set; get; }

		/// <summary>
		/// Lists the descriptor and the device's own ToString text in one line for logs. A null
		/// member prints as empty.
		/// </summary>
		public override string ToString()
		{
			return $"{nameof(MedicalDeviceDiscoveredInformation)}: Descriptor={Descriptor}, Device={Device}";
		}
	}
}
