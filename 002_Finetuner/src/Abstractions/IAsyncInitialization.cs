/*
 * Exposes a task that completes once a type's asynchronous setup has finished, so callers can
 * await it.
 */
using System.Threading.Tasks;

namespace Finetuner.Abstractions
{
	public interface IAsyncInitialization
	{
		Task Initialization { get; }
	}
}
