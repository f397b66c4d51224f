/*
 * The alias binds the name AsicConstantsOpus4 to Dradedor.SignalProcessing.Asp2.AsicConstants, so
 * every array length below comes from that Asp2 class. The holder keeps per-band working arrays
 * for a program bank. The properties are get-only, so each array reference is fixed when the
 * object is built, but callers can still write its elements.
 */
using AsicConstantsOpus4 = Dradedor.SignalProcessing.Asp2.AsicConstants;

namespace Dradedor.SignalProcessing.Asp2
{
    internal class ProgramBankInternals
    {
        public uint[]   FUp_Hz                  { get; } = new uint[AsicConstantsOpus4.NumberOfFilterBands];
        public uint[]   FDown_Hz                { get; } = new uint[AsicConstantsOpus4.NumberOfFilterBands];
        /// <summary>
        /// This is the only array sized by NumberOfSfbChannels rather than NumberOfFilterBands.
        /// </summary>
        public uint[]   NrSfbEnabled            { get; } = new uint[AsicConstantsOpus4.NumberOfSfbChannels];
        public uint[]   DesiredEnvelopeRate_Hz  { get; } = new uint[AsicConstantsOpus4.NumberOfFilterBands];
        public double[] GroupShapingDelay_ms    { get; } = new double[AsicConstantsOpus4.NumberOfFilterBands];
        public uint[]   FUpAchieved_Hz          { get; } = new uint[AsicConstantsOpus4.NumberOfFilterBands];
        public uint[]   FDownAchieved_Hz        { get; } = new uint[AsicConstantsOpus4.NumberOfFilterBands];
        public double[] TfFUpAchieved_dB        { get; } = new double[AsicConstantsOpus4.NumberOfFilterBands];
        public double[] TfFDownAchieved_dB      { get; } = new double[AsicConstantsOpus4.NumberOfFilterBands];
        public double[] Sidelobe1_dB            { get; } = new double[AsicConstantsOpus4.NumberOfFilterBands];
        public double[] Sidelobe2_dB            { get; } = new double[AsicConstantsOpus4.NumberOfFilterBands];
    }
}
