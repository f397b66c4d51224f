// Stand-in for Microsoft.AppCenter.Crashes' Crashes: a service type passed to AppCenter.Start; no crash reports are sent.
namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
