/*
 * Static helpers for settings and locale. They check a policy against the saved policy states,
 * look up a processor type's commercial name, test whether a language is supported, and derive
 * language codes from the device culture. That culture comes from the ILocalize implementation
 * resolved through DependencyService.
 */
using System;
using System.Linq;
using Finetuner.Resource;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors;
using Finetuner.Services.Localization;
using Xamarin.Forms;

namespace Finetuner.Helpers
{
    public static class SettingsHelper
    {
        public static bool IsPolicyAccepted(string nameOfThePolicy)
        {
            // When PolicyStates is null, the ?. yields null and the policy counts as not accepted.
            // If names repeat, only the first matching entry is checked.
            var acceptedPolicy = Settings.PolicyStates?.FirstOrDefault(resource =>resource.Name == nameOfThePolicy);
            return acceptedPolicy != null && acceptedPolicy.AcceptanceState == Welsarex.Asgard.Backend.Models.Common.PolicyAcceptanceState.Accepted;
        }

        public static string GetTranslatedCommercialName(ProcessorType processorType)
        {
            switch (processorType)
            {
                // Unknown returns an empty string instead of throwing. Only values not listed
                // below reach the throwing default.
                case ProcessorType.Unknown:
                    return string.Empty;

                case ProcessorType.Opus3:
                    return CompanyResources.Company_Name_Opus3;

                case ProcessorType.Opus3Eas:
                    return CompanyResources.Company_Name_Opus3Eas;

                // The four Opus 4 variants share one commercial name.
                case ProcessorType.Opus4Variant0:
                case ProcessorType.Opus4Variant1:
                case ProcessorType.Opus4Variant2:
                case ProcessorType.Opus4Variant3:
                    return CompanyResources.Company_Name_Opus4;

                case ProcessorType.Opus4EasVariant0:
                case ProcessorType.Opus4EasVariant1:
                case ProcessorType.Opus4EasVariant2:
                case ProcessorType.Opus4EasVariant3:
                    return CompanyResources.Company_Name_Opus4Eas;

                case ProcessorType.ButtonProcessor3Me1550:
                    return CompanyResources.Company_Name_Button3;

                default:
                    throw new ArgumentOutOfRangeException(nameof(processorType), processorType, null);
            }
        }

        public static bool IsLanguageSupported(string language)
        {
            return StringConstants.SupportedLanguages.Contains(language);
        }

        public static string GetLanguageCode()
        {
            // The culture comes from the platform's ILocalize implementation, so one must be
            // registered with DependencyService before this is called.
            var cultureInfo = Xamarin.Forms.DependencyService.Get<ILocalize>().GetCurrentCultureInfo();

            var twoLetterIsoLanguageName = cultureInfo.TwoLetterISOLanguageName;

            // Chinese keeps the full culture name so its variants stay distinct, e.g. zh-TW gives
            // zh-TW while de-CH gives de.
            return twoLetterIsoLanguageName == "zh" ? cultureInfo.Name : twoLetterIsoLanguageName;
        }

        public static string GetLanguageCodeWithSupportedRegion() {

            var cultureInfo = Xamarin.Forms.DependencyService.Get<ILocalize>().GetCurrentCultureInfo();

            var twoLetterIsoLanguageName = cultureInfo.TwoLetterISOLanguageName;

            // Only US English, US Spanish and any Chinese culture keep the full name. For example,
            // en-US gives en-US, en-GB gives en, and zh-TW gives zh-TW.
            if (cultureInfo.Name == "en-US" || cultureInfo.Name == "es-US" || twoLetterIsoLanguageName == "zh")
            {
                twoLetterIsoLanguageName = cultureInfo.Name;
            }

            return twoLetterIsoLanguageName;
        }
    }

}
