/*
 * Reads the version, product name and a product number from the executing assembly's metadata
 * once, in the constructor, and caches them in fields that the getters return unchanged. The
 * version string is split after its second dot into an app version and a build part, and an
 * optional postfix attribute is appended to the app version.
 */
using System;
using System.Reflection;
using Finetuner.Reflection;

namespace Finetuner.Services.AssemblyService
{
    /// <summary>
    /// Implements <see cref="IAssemblyManagementService"/>
    /// </summary>
    public class AssemblyManagementService : Welsarex.Core.Service, IAssemblyManagementService
    {
        /// <summary>
        /// Each of these fields stays null when its source attribute is missing or yields no value.
        /// </summary>
        private string appVersion;
        private string buildVersion;
        private string productName;
        private string udi;

        /// <summary>
        /// Constructor
        /// Parses the <see cref="Assembly"/>
        /// </summary>
        public AssemblyManagementService()
        {
            ParseAssemblyInformation();
        }

        /// <summary>
        /// <see cref="IAssemblyManagementService.GetAppVersion"/>
        /// </summary>
        public string GetAppVersion()
        {
            return appVersion;
        }

        /// <summary>
        /// <see cref="IAssemblyManagementService.GetBuildVersion"/>
        /// </summary>
        public string GetBuildVersion()
        {
            return buildVersion;
        }

        /// <summary>
        /// <see cref="IAssemblyManagementService.GetProductName"/>
        /// </summary>
        public string GetProductName()
        {
            return productName;
        }

        /// <summary>
        /// <see cref="IAssemblyManagementService.GetUniqueProductNumber"/>
        /// </summary>
        public string GetUniqueProductNumber()
        {
            return udi;
        }

        private void ParseAssemblyInformation()
        {
            var assembly = Assembly.GetExecutingAssembly();

            var version = assembly.GetName().Version.ToString();
            if (!string.IsNullOrEmpty(version))
            {
                var versionAndBuildNumber = ParseVersionAndBuildNumber(version);
                appVersion = versionAndBuildNumber[0];

                // Version .PostFix ie, 	2.1.0.7	ALPHA User Testing 
                // The version postfix was appended to the assembly version
                var attribute = Attribute.GetCustomAttribute(assembly, typeof(AssemblyVersionPostFixAttribute));
                // The postfix is joined with a dot, so 2.1 with postfix X becomes 2.1.X, while an
                // empty or missing postfix leaves the version as it is.
                if (attribute is AssemblyVersionPostFixAttribute postFixAttribute && !string.IsNullOrEmpty(postFixAttribute.PostFix))
                    appVersion = appVersion + "." + postFixAttribute.PostFix;

                buildVersion = versionAndBuildNumber[1];
            }

            var assemblyProductAttribute = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute), false);
            if (assemblyProductAttribute != null)
                productName = assemblyProductAttribute.Product;

            var descriptionAttribute =
                (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute), false);

            // The product number is the second space-separated word of the description. A missing
            // attribute gives null parts, and the length check then fails, so the field stays
            // null, as it does for a single-word description.
            var descriptionParts = descriptionAttribute?.Description.Split(' ');
            if (descriptionParts?.Length > 1)
                udi = descriptionParts[1];
        }

        private static string[] ParseVersionAndBuildNumber(string fullString)
        {
            var splitIndex = fullString.IndexOf('.', fullString.IndexOf('.') + 1);
            var resultArray = new string[2];
            resultArray[0] = fullString.Substring(0, splitIndex);
            resultArray[1] = fullString.Substring(splitIndex + 1);
            return resultArray;
        }
    }
}
