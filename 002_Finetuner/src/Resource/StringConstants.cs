using System.Collections.Generic;

namespace Finetuner.Resource
{
    /// <summary>
    /// Fixed names the app looks up: backend resource (website and policy) names, languages,
    /// user manual files, and the ISO 3166 code of each CountryList country by its English name.
    /// </summary>
    public static class StringConstants
    {
        /// <summary>
        /// These website names are looked up by their exact text, so a change in spelling or case
        /// finds nothing.
        /// </summary>
        public const string GeneralWebsiteName = "General Website";
        public const string GeneralInformationWebsiteName = "General Information Website";
        public const string SupportWebsiteName = "Support Website";
        public const string SupportWebsiteRehabilitationName = "Support Website Rehabilitation";
        public const string FaQsWebsiteName = "FAQs Website";
        public const string CommunityPageWebsiteName = "Community Page Website";
        public const string ClinicFinderWebsiteName = "Clinic Finder Website";
        public const string DradedorFacebookWebsiteName = "Facebook Website";
        public const string DradedorYoutubeWebsiteName = "Youtube Website";
        public const string TwitterWebsiteName = "Twitter Website";
        public const string BlogWebsiteName = "Blog Website";
        public const string HearPeersWebsiteName = "HearPeers Website";

        /// <summary>
        /// Policy names follow the same rule: the exact text is the key.
        /// </summary>
        public const string TermsAndConditionsPolicyName = "Terms and Conditions";
        public const string GeneralPolicyName = "General Privacy Policy";
        public const string ApplicationUsageDataPolicyName = "Application Usage Data";
        public const string AudioProcessorUsageDataPolicyName = "Audio Processor Usage Data";

        /// <summary>
        /// DefaultLanguage is, for now, the only entry of SupportedLanguages.
        /// </summary>
        public const string DefaultLanguage = "en";
        /// <summary>
        /// The HashSet uses the default ordinal comparer, so "en" is supported but "EN" or "en-GB"
        /// is not.
        /// </summary>
        public static readonly ICollection<string> SupportedLanguages = new HashSet<string> { "en" };

        /// <summary>
        /// These three names together locate the user manual: the archive, its base folder and the
        /// landing page inside it.
        /// </summary>
        public const string UserManualZipFileName = "UserManual.zip";
        public const string UserManualBaseFolderName = "UserManuals";
        public const string UserManualLandingPageName = "index.html";

        /// <summary>
        /// Keys are English country names compared with case and punctuation as written. For
        /// example, "Germany" gives "DE", but "Bosnia and Herzegovina" would not match "Bosnia
        /// &amp; Herzegovina". The indexer throws KeyNotFoundException for an unknown name, while
        /// TryGetValue returns false. A duplicate key in this initializer throws when the type is
        /// first used, and that makes all of StringConstants unusable. "XK" for Kosovo is a
        /// user-assigned code, not an official ISO 3166 assignment.
        /// </summary>
        public static readonly IDictionary<string, string> CountryAbbreviationList = new Dictionary<string, string>
        {
            { "Albania", "AL" }, { "Algeria", "DZ" }, { "Argentina", "AR" }, { "Armenia", "AM" },
            { "Aruba", "AW" }, { "Australia", "AU" }, { "Austria", "AT" }, { "Azerbaijan", "AZ" },
            { "Bahamas", "BS" }, { "Bahrain", "BH" }, { "Bangladesh", "BD" }, { "Belarus", "BY" },
            { "Belgium", "BE" }, { "Benin", "BJ" }, { "Bolivia", "BO" }, { "Bosnia & Herzegovina", "BA" },
            { "Brazil", "BR" }, { "Bulgaria", "BG" }, { "Cameroon", "CM" }, { "Canada", "CA" },
            { "Chile", "CL" }, { "China", "CN" }, { "Colombia", "CO" }, { "Costa Rica", "CR" },
            { "Croatia", "HR" }, { "Cyprus", "CY" }, { "Czech Republic", "CZ" }, { "Denmark", "DK" },
            { "Dominican Republic", "DO" }, { "Ecuador", "EC" }, { "Egypt", "EG" }, { "Estonia", "EE" },
            { "Ethiopia", "ET" }, { "Finland", "FI" }, { "France", "FR" }, { "Gabon", "GA" },
            { "Georgia", "GE" }, { "Germany", "DE" }, { "Ghana", "GH" }, { "Greece", "GR" },
            { "Guatemala", "GT" }, { "Honduras", "HN" }, { "Hong Kong", "HK" }, { "Hungary", "HU" },
            { "Iceland", "IS" }, { "India", "IN" }, { "Indonesia", "ID" }, { "Iran", "IR" }, { "Iraq", "IQ" },
            { "Ireland", "IE" }, { "Israel", "IL" }, { "Italy", "IT" }, { "Ivory Coast", "CI" },
            { "Japan", "JP" }, { "Jordan", "JO" }, { "Kazakhstan", "KZ" }, { "Kenya", "KE" },
            { "Korea", "KR" }, { "Kosovo", "XK" }, { "Kuwait", "KW" }, { "Kyrgyzstan", "KG" },
            { "Latvia", "LV" }, { "Lebanon", "LB" }, { "Libya", "LY" }, { "Lithuania", "LT" },
            { "Luxembourg", "LU" }, { "Macao", "MO" }, { "Macedonia", "MK" }, { "Malawi", "MW" },
            { "Malaysia", "MY" }, { "Mali", "ML" }, { "Malta", "MT" }, { "Mexico", "MX" }, { "Moldova", "MD" },
            { "Mongolia", "MN" }, { "Montenegro", "ME" }, { "Morocco", "MA" }, { "Myanmar", "MM" },
            { "Namibia", "NA" }, { "Nepal", "NP" }, { "Netherlands", "NL" }, { "New Zealand", "NZ" },
            { "Nigeria", "NG" }, { "Norway", "NO" }, { "Oman", "OM" }, { "Pakistan", "PK" },
            { "Palestine", "PS" }, { "Panama", "PA" }, { "Paraguay", "PY" }, { "Peru", "PE" },
            { "Philippines", "PH" }, { "Poland", "PL" }, { "Portugal", "PT" }, { "Qatar", "QA" },
            { "Romania", "RO" }, { "Russian Federation", "RU" }, { "Saudi Arabia", "SA" }, { "Senegal", "SN" },
            { "Serbia", "RS" }, { "Singapore", "SG" }, { "Slovakia", "SK" }, { "Slovenia", "SI" },
            { "South Africa", "ZA" }, { "South Sudan", "SS" }, { "Spain", "ES" }, { "Sri Lanka", "LK" },
            { "Sudan", "SD" }, { "Sweden", "SE" }, { "Switzerland", "CH" }, { "Syria", "SY" },
            { "Taiwan", "TW" }, { "Tajikistan", "TJ" }, { "Tanzania", "TZ" }, { "Thailand", "TH" },
            { "Togo", "TG" }, { "Trinidad & Tobago", "TT" }, { "Tunisia", "TN" }, { "Turkey", "TR" },
            { "Uganda", "UG" }, { "Ukraine", "UA" }, { "United Arab Emirates", "AE" },
            { "United Kingdom", "GB" }, { "United States of America", "US" }, { "Uruguay", "UY" },
            { "Uzbekistan", "UZ" }, { "Venezuela", "VE" }, { "Vietnam", "VN" }, { "Yemen", "YE" },
            { "Zimbabwe", "ZW" }
        };
    }
}
