/*
 * Single asynchronous operation that reloads the remote control page.
 */
using System.Threading.Tasks;

namespace Finetuner.ViewModels.Adapters
{
	public interface IReloadRemoteControlPageService
	{
		Task Reload();
	}
}
