/*
 * Shows a dialog with an image, title, message, cancel text and optional accept text.
 */
using System.Threading.Tasks;

namespace Finetuner.ViewModels.RefreshProcessors
{
    public interface IDialog
    {
        Task DisplayDialog(string imagePath, string title, string message, string cancel, string accept = null);
    }
}
