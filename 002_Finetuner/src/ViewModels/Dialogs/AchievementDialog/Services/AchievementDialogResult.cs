/*
 * Tells whether the achievement dialog was closed by the system or the user.
 */
namespace Finetuner.ViewModels.Dialogs.AchievementDialog.Services
{
	public enum AchievementDialogResult
	{
		DismissedByTheSystem,
		DismissedByTheUser
	}
}
