/*
 * Pops the current navigation entry asynchronously, animated unless false is passed.
 */
using System.Threading.Tasks;

namespace Finetuner.ViewModels.RefreshProcessors
{
    public interface INavigation
    {
        Task PopAsync(bool animated = true);
    }
}
