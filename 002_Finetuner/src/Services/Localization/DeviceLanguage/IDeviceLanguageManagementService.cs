/*
 * Exposes a read-only flag telling whether the device language is Japanese.
 */
using Xamarin.Forms;

namespace Finetuner.Services.Localization.DeviceLanguage
{
	public interface IDeviceLanguageManagementService
	{
		bool IsDeviceLanguageJapanese { get; }
	}
}
