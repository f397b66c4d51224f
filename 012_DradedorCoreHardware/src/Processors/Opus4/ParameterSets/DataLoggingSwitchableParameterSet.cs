/*
 * Defines a standalone logging bank of eight 24-bit counters followed by a CRC-16-CCITT checksum
 * over them.
 */
using Dradedor.Core.Hardware.Processors.Banks;
using Dradedor.Core.Hardware.Processors.Banks.Field;

namespace Dradedor.Core.Hardware.Processors.Opus4.ParameterSets
{
    public class DataLoggingSwitchableParameterSet : Bank
    {
        public readonly UnsignedIntField DataLastTimeSession;
        public readonly UnsignedIntField DataNumberBootsRes;
        public readonly UnsignedIntField DlCoilStatePowerOff;
        public readonly UnsignedIntField DlCoilStateCoilOn;
        public readonly UnsignedIntField DlCoilStateCoilOff;
        public readonly UnsignedIntField DlCoilStateReceivedDataNotDecoded;
        public readonly UnsignedIntField DlCoilStateNoDataReceived;
        public readonly UnsignedIntField DlCoilCoilOffEvents;

        public DataLoggingSwitchableParameterSet() : base(null) // top-level parameter set: parent = null
        {
            // The order of creation fixes each counter's position inside the range the checksum
            // covers.
            DataLastTimeSession = new UnsignedIntField(this, 24);
            DataNumberBootsRes = new UnsignedIntField(this, 24);
            DlCoilStatePowerOff = new UnsignedIntField(this, 24);
            DlCoilStateCoilOn = new UnsignedIntField(this, 24);
            DlCoilStateCoilOff = new UnsignedIntField(this, 24);
            DlCoilStateReceivedDataNotDecoded = new UnsignedIntField(this, 24);
            DlCoilStateNoDataReceived = new UnsignedIntField(this, 24);
            DlCoilCoilOffEvents = new UnsignedIntField(this, 24);
            // The length 24 is the byte size of the eight counters: 8 × 24 = 192 bits. It must
            // grow with any field added above.
            Crc16CcittChecksum wholeBankChecksum = new Crc16CcittChecksum(this, 0, 24, 0x1021, 0xFFFF);
        }
    }
}
