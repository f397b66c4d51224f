/*
 * An immutable pair of major and minor version numbers, both set only through the constructor.
 */
namespace Finetuner.Services.PlatformInfo
{
    public class PlatformVersion
    {
        public int Major { get; }

        public int Minor { get; }

        public PlatformVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }
    }
}
