/*
 * Synchronous contract that records which processor id is active for a user id.
 */
namespace Finetuner.Services.UserService.ChangeActiveProcessor
{
	public interface IChangeActiveProcessorService
	{
		void SetActiveProcessor(long userId, long processorId);
	}
}
