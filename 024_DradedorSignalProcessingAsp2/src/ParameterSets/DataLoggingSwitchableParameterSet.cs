using Dradedor.SignalProcessing.Asp2.Banks;
using Dradedor.SignalProcessing.Asp2.Banks.Field;
using System.Linq;

namespace Dradedor.SignalProcessing.Asp2.ParameterSets
{
    /// <summary>
    /// Parameter set to log events which occur periodically, regardless of the device state. The content is cleared on
    /// software updates, but not on power cycling.
    /// </summary>
    public class DataLoggingSwitchableParameterSet : Bank
    {
        /// <summary>
        /// The total usage of the device in system timing.
        /// </summary>
        /// <remarks>
        /// The timing is in system timing. The system timing is driven by ASIC timer and can be set
        /// by timecount messages from external controller.
        /// </remarks>
        public readonly UnsignedIntField DataTimeLastSession;

        /// <summary>
        /// The number of reboots.
        /// </summary>
        public readonly UnsignedIntField NumberBootsRes;

        /// <summary>
        /// Number of cycles with the power supply in its "OFF" state. This parameter is updated
        /// at the time the power supply is stopped.
        /// </summary>
        public readonly UnsignedIntField DlCoilStatePowerOff;

        /// <summary>
        /// Number of cycles in which the pwoer supply was switched from the "OFF" state to the "ON" state.
        /// </summary>
        public readonly UnsignedIntField DlCoilStateCoilOn;

        /// <summary>
        /// Number of cycles when all of the following conditions were true.<br/>
        /// 1. Telemetry indicated that power supply should have started in the previous cycle.<br/>
        /// 2. Data was received.<br/>
        /// 3. Data was not decoded.<br/>
        /// 4. Power supply was stopped.<br/>
        /// This parameter is updated at the time the power supply is stopped.
        /// </summary>
        public readonly UnsignedIntField DlCoilStateCoilOff;

        /// <summary>
        /// Number of cycles when all of the following conditions were true.<br/>
        /// 1. Telemetry indicated that power supply should have started in the previous cycle.<br/>
        /// 2. Data was received.<br/>
        /// 3. Data was not decoded.<br/>
        /// 4. Power supply was not stopped.
        /// </summary>
        public readonly UnsignedIntField DlCoilStateReceivedDataNotDecoded;

        /// <summary>
        /// Number of events when data was not received for more than 2000 mu-time updates while power supply is ON.
        /// </summary>
        /// <remarks>
        /// Note that although data is received always, the first byte from power (1st byte of header) with checking bit zero
        /// has to be found.
        /// </remarks>
        public readonly UnsignedIntField DlCoilStateNoDataReceived;

        /// <summary>
        /// The number of COIL off events.
        /// </summary>
        /// <remarks>
        /// We have the following COIL off events:<br/>
        /// 1. CoilOffEvent_nodata - (i.e. ENtimer > maxLoss_Default). Counts the number of times coil off is due to no data being
        /// received for more than 2000 mu-time updates while the transmitter is on.
        /// </remarks>
        public readonly UnsignedIntField DlCoilCoilOffEvents;

        /// <summary>
        /// Initializes a new instance of the DataLoggingSwitchableParameterSet class.
        /// </summary>
        public DataLoggingSwitchableParameterSet() : base(null)
        {
            // There are eight 24-bit counters in declaration order, 192 bits in all. The order
            // fixes their positions in the log.
            this.DataTimeLastSession = new UnsignedIntField(this, 24);
            this.NumberBootsRes = new UnsignedIntField(this, 24);
            this.DlCoilStatePowerOff = new UnsignedIntField(this, 24);
            this.DlCoilStateCoilOn = new UnsignedIntField(this, 24);
            this.DlCoilStateCoilOff = new UnsignedIntField(this, 24);
            this.DlCoilStateReceivedDataNotDecoded = new UnsignedIntField(this, 24);
            this.DlCoilStateNoDataReceived = new UnsignedIntField(this, 24);
            this.DlCoilCoilOffEvents = new UnsignedIntField(this, 24);

            // The checksum is CRC-16/CCITT with polynomial 0x1021 and initial value 0xFFFF,
            // created after the counters. Its range arguments are 0 and 24, which are smaller than
            // the 192 bits of counter data.
            var c = new Crc16CcittChecksum(this, 0, 24, 0x1021, 0xFFFF);
        }
    }
}
