using System.Threading;
using System.Threading.Tasks;
using Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3;

namespace Finetuner.ViewModels.Remote_Control.MedicalDevicesDetail.Services.Button3
{
	/// <summary>
	/// Service to manage the current battery charge state informations.
	/// .</summary>
	public interface IButton3BatteryInformationService
	{
		/// <summary>
		/// Get the battery charge state informations according to the type of connection.
		/// .</summary>
		/// <param name="processorDescriptor">This processor is used to get the battery charge state.</param>
		/// <param name="serialNumber">Serial Number to identify processor.</param>
		/// <param name="cancellationToken">Token to cancel the operation.</param>
		/// <returns>The battery charge state informations of a procesor.</returns>
		Task<Button3BatteryInformation> Get(string processorDescriptor, string serialNumber, CancellationToken cancellationToken = default(CancellationToken));
	}
}
