/*
 * Immutable record of one IFT measurement: a processor type that may be null, the coil type, the
 * voltages under high load and under zero load, and when it was taken. FittingMap holds one as an
 * optional value.
 */
using System;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps
{
    public class IftMeasurement
    {
        public IftMeasurement(
            ProcessorType? processorType,
            CoilType coilType, 
            double highLoadVoltage, 
            double zeroLoadVoltage,
            DateTime timestamp)
        {
            ProcessorType = processorType;
            CoilType = coilType;
            HighLoadVoltage = highLoadVoltage;
            ZeroLoadVoltage = zeroLoadVoltage;
            Timestamp = timestamp;
        }

        public ProcessorType? ProcessorType { get; }
        public CoilType CoilType { get; }
        public double HighLoadVoltage { get; }
        public double ZeroLoadVoltage { get; }
        public DateTime Timestamp { get; }
    }
}
