/*
 * Remote control types numbered from 1; zero has no name.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum RemoteControlType
    {
        FineTuner = 1,
        FineTunerEcho,
        Button3,
        ButtonV1,
        LnsV1,
    }
}
