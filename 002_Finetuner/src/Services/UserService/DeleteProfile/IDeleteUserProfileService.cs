/*
 * Checks on managed users and guardians that feed profile deletion, plus an asynchronous delete
 * told whether the target is the logged-in user.
 */
using System.Threading.Tasks;

namespace Finetuner.Services.UserService.DeleteProfile
{
	public interface IDeleteUserProfileService
	{
		bool HasLoggedInUserManagedUsers();
		bool HasLoggedInUserGuardians();

		bool HasTheUserAnAccountOfHisOwn(long userId);
		bool HasTheUserMoreThenOneGuardian(long userId);

		Task DeleteProfileAsync(long userId, bool isTheLoggedInUser);
	}
}
