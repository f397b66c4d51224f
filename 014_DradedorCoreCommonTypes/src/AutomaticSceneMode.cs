/*
 * Automatic scene mode choices numbered from zero; Disabled is another name for Off.
 */
namespace Dradedor.Core.CommonTypes
{
    public enum AutomaticSceneMode
    {
        Off,
        Mild,
        Strong,
        SceneRecognition,
        Adaptive,
        AutoSenseBasic,
        ScInControl,
        WnrInControl,
        Disabled = Off,
    }
}
