/*
 * Reports the app's version, build version, product name and unique product number as strings.
 */
namespace Finetuner.Services.AssemblyService
{
    public interface IAssemblyManagementService
    {
        string GetAppVersion();
        string GetBuildVersion();
        string GetProductName();
        string GetUniqueProductNumber();
    }
}
