/*
 * Contract to download and set up the user manual, return its local paths, and check whether it
 * exists for a language.
 */
using System.Threading.Tasks;

namespace Finetuner.Services.UserManual
{
    public interface IUserManualManagementService
    {
		Task DownloadAndSetupTheUserManual();

		string GetPathToUserManual();

		string GetPathToUserManualLandingPage();

		bool IsUserManualForLanguagePresent();

	}
}
