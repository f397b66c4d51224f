/*
 * Read-only platform facts: which of two platforms, its version, and hearing-aid support.
 */
namespace Finetuner.Services.PlatformInfo
{
    public interface IPlatformInfo
	{
		Platform Platform { get; }
		PlatformVersion Version { get; }
		bool SupportsHearingAids { get; }
	}

	public enum Platform
	{
		iOS,
		Android
	}
}
