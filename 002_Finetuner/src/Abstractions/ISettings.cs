/*
 * Provides a GUID from settings as text rather than as a Guid value.
 */
namespace Finetuner.Abstractions
{
	public interface ISettings
	{
		string GetGuid();
	}
}
