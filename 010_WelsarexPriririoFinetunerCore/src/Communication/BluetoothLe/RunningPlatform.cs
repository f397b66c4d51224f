/*
 * Platforms the Bluetooth LE code can run on: Android, iOS and Windows.
 */
namespace Welsarex.Priririo.Finetuner.Core.Communication.BluetoothLe
{
    public enum RunningPlatform
    {
        Android,
        iOS,
        Windows
    }
}
