/*
 * Defines a parentless bank of eight 24-bit logging counters for session time, boot count and coil
 * states and events. A CRC-16-CCITT checksum is created after them, so it follows the data in the
 * bank's layout.
 */
using Dradedor.Legacy.SignalProcessing.Asp2.Banks;
using Dradedor.Legacy.SignalProcessing.Asp2.Banks.Field;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;

namespace Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets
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

        

        public DataLoggingSwitchableParameterSet(): base(null)
        {
            // All eight fields share the 24-bit width and are appended in the order written here,
            // which fixes their offsets.
            DataLastTimeSession = new UnsignedIntField(this, 24);
            DataNumberBootsRes = new UnsignedIntField(this, 24);
            DlCoilStatePowerOff = new UnsignedIntField(this, 24);
            DlCoilStateCoilOn = new UnsignedIntField(this, 24);
            DlCoilStateCoilOff = new UnsignedIntField(this, 24);
            DlCoilStateReceivedDataNotDecoded = new UnsignedIntField(this, 24);
            DlCoilStateNoDataReceived = new UnsignedIntField(this, 24);
            DlCoilCoilOffEvents = new UnsignedIntField(this, 24);
            // Created last. Its arguments 0 and 24 match the data before it: eight 24-bit fields
            // make 192 bits, or 24 bytes, starting at offset 0.
            Crc16CcittChecksum NewMasterParameterSet_CrcCcitt = new Crc16CcittChecksum(this, 0, 24);

        }
    }

}
