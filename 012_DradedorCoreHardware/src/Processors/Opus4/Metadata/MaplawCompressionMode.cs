/*
 * Int-backed compression modes with only LookupTable 0 and ChannelSpecific 3.
 */
namespace Dradedor.Core.Hardware.Processors.Opus4.Metadata
{
    public enum MaplawCompressionMode : int
    {
        LookupTable = 0,
        ChannelSpecific = 3
    };
}
