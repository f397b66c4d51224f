/*
 * Rebuilds the remote-control page and returns a task that completes when done.
 */
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
  public interface IReloadRemoteControlPageService
  {
    Task Reload();
  }
}
