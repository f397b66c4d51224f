/*
 * Byte-backed maplaw type codes with the sparse values 1, 3, 4 and 8.
 */
namespace Dradedor.Core.Hardware.Common
{
    public enum MaplawType : byte
    {
        Logarithmic = 1, 
        SshapedClassic = 3,
        FileMaplaw = 4, 
        ChannelSpecific = 8
    };
}
