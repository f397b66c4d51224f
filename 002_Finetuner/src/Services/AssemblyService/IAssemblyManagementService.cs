namespace Finetuner.Services.AssemblyService
{
    /// <summary>
    /// Service that parses and keeps track of the Assembly value
    /// Implements <see cref="Welsarex.Core.IService"/>
    /// </summary>
    public interface IAssemblyManagementService : Welsarex.Core.IService
    {
        /// <summary>
        /// The main version of the app ie 2.1.0
        /// </summary>
        /// <returns>App version string</returns>
        string GetAppVersion();

        /// <summary>
        /// The build number ie. 5
        /// </summary>
        /// <returns>Build number as string</returns>
        string GetBuildVersion();

        /// <summary>
        /// Formatted application name
        /// </summary>
        /// <returns>App name</returns>
        string GetProductName();

        /// <summary>
        /// Unique product number taken from the assembly description
        /// </summary>
        string GetUniqueProductNumber();
    }
}
