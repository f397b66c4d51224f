/*
 * Pops the current modal navigation entry asynchronously, animated by default.
 */
using System.Threading.Tasks;

namespace Finetuner.ViewModels.RefreshProcessors
{
    public interface IModalNavigation
    {
        Task PopAsync(bool animated = true);
    }
}
