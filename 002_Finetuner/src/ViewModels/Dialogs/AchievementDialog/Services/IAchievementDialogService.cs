/*
 * Contract to show an achievement dialog for a level and data type, and to dismiss dialogs.
 */
using System.Threading.Tasks;
using Finetuner.Models.Goal;

namespace Finetuner.ViewModels.Dialogs.AchievementDialog.Services
{
	public interface IAchievementDialogService
	{
		Task Show(LevelOfAchivement achievementLevel, DataLoggingType targetDataType);
		Task DissmissDialogs();
	}
}
