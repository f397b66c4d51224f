/*
 * Mutable record of implant identity and load-voltage readings in which every numeric property
 * starts at -1 until set, plus a data rate derived from the oscillator frequency and a one-line
 * text form.
 */
using System;

namespace Dradedor.Core.Pift
{
    public class ImplantVoltageInfo
    {
        public long ImplantFuseID { get; set; } = -1;

        public long ImplantID { get; set; } = -1;

        public long UsedImplantID { get; set; } = -1;

        public double HighLoadVoltage { get; set; } = -1;

        public double HighLoadVoltageOffset { get; set; } = -1;

        public long HighLoadImplantID { get; set; } = -1;

        public double LowLoadVoltage { get; set; } = -1;

        public double LowLoadVoltageOffset { get; set; } = -1;

        public long LowLoadImplantID { get; set; } = -1;

        public double ImplantOscillatorFrequency { get; set; } = -1;

        public System.Type CoilType { get; set; }

        /// <summary>
        /// The cast binds before the division, so the frequency is truncated to a whole number and
        /// then integer-divided by 4: 1000.9 gives 1000 / 4 = 250, and the default -1 gives 0.
        /// </summary>
        public long ImplantDataRate => (long)ImplantOscillatorFrequency / 4;

        public override string ToString()
        {
            // A null CoilType prints as undefined instead of failing.
            string coilType = CoilType == null ? "undefined" : CoilType.Name;
            try
            {
                return $"FuseID: {ImplantFuseID}, ImplantID: {ImplantID}, SuppliedID: {UsedImplantID}, HighLoadVoltage: {HighLoadVoltage} V, HighLoadOffset: {HighLoadVoltageOffset} V, HighLoadID: {HighLoadImplantID}, LowLoadVoltage: {LowLoadVoltage} V, LowLoadOffset: {LowLoadVoltageOffset} V, LowLoadID: {LowLoadImplantID}, ImplantDataRate: {ImplantDataRate} Hz, Coil type: {coilType}";
            }
            catch
            {
                return "Failed to create string.";
            }
        }
    }
}
