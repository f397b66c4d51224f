using Welsarex.Core;
using Finetuner.Helpers;

namespace Finetuner.Services.Localization.DeviceLanguage
{

    /// <inheritdoc cref="IDeviceLanguageManagementService"/>
    public class DeviceLanguageManagementService : Service, IDeviceLanguageManagementService
    {
        /// <inheritdoc/>
        public bool IsDeviceLanguageJapanese
        {
            get
            {
                return CheckIsDeviceLanguageJapanese();
            }
        }

        /// <summary>
        /// Check if device language culture is japanese.
        /// </summary>
        /// <returns>True if device language is japanese otherwise False.</returns>
        private bool CheckIsDeviceLanguageJapanese()
        {
            // The check is an exact match on "ja", so a regional code such as "ja-JP" returns
            // false.
            var deviceLanguageCode = SettingsHelper.GetLanguageCode();
            // The code is read on every access and not cached, so a language change is picked up
            // the next time this is read.
            return deviceLanguageCode == "ja";
        }
    }
}
