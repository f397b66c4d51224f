/*
 * Int-backed Sc scene types from Silence 0 to Reserved 5, numbered without gaps.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum ScSceneType : int
    {
        Silence = 0,
        Background = 1,
        Music = 2,
        Speaker = 3,
        SpeechPlusNoise = 4,
        Reserved = 5
    }
}
