/*
 * Bundles the implant, calibration data, integrity and matrix measurements, load and supply
 * voltages, compliance line, impedances, short circuits and oscillator frequency into read-only
 * properties. The constructor sets every property exactly once.
 */
using JetBrains.Annotations;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift.Contracts.Impedances;
using Dradedor.Core.Pift.Contracts.Measurements;
using Dradedor.Core.Pift.Contracts.ShortCircuitDetection;
using Dradedor.Core.Utility.Common;

namespace Dradedor.Core.Pift.Contracts.Services
{
    public class PiftOutput
    {
        [NotNull]
        public ImplantInfo FoundImplant { get; }
        [NotNull]
        public ImplantCalibrationData CalibrationData { get; }
        [NotNull]
        public IntegrityMeasurement IntegrityMeasurement { get; }
        [NotNull]
        public MatrixMeasurement MatrixMeasurement { get; }
        /// <summary>
        /// The Optional wrapper itself is marked not null. Whether a polarization resistance
        /// measurement is present is carried inside the wrapper.
        /// </summary>
        [NotNull]
        public Optional<PolarizationResistanceMeasurement> PolarizationResistanceMeasurement { get; }
        /// <summary>
        /// These voltages are plain doubles, unlike the nullable values of the measurement classes,
        /// so a missing reading cannot be expressed here.
        /// </summary>
        public double HighLoadVoltage { get; }
        public double HighLoadVoltageOffset { get; }
        public double ZeroLoadVoltage { get; }
        public double ZeroLoadVoltageOffset { get; }
        public double SupplyVoltage { get; }
        public double?[] ComplianceLine { get; }
        public ChannelImpedances ChannelImpedances { get; }
        public ShortCircuits ShortCircuits { get; }
        public double OscillatorFrequency { get; }

	    /// <summary>
	    /// The NotNull marks are annotations for analysis tools. The constructor stores every
	    /// argument as given and checks none of them.
	    /// </summary>
	    public PiftOutput([NotNull]ImplantInfo foundImplant,
			[NotNull]ImplantCalibrationData calibrationData, 
			[NotNull]IntegrityMeasurement integrityMeasurement, 
			[NotNull]MatrixMeasurement matrixMeasurement, 
			[NotNull]Optional<PolarizationResistanceMeasurement> polarizationResistanceMeasurement, 
			double highLoadVoltage, 
			double highLoadVoltageOffset, 
			double zeroLoadVoltage, 
			double zeroLoadVoltageOffset, 
			double supplyVoltage, 
			double?[] complianceLine, 
			ChannelImpedances channelImpedances, 
			ShortCircuits shortCircuits, 
			double oscillatorFrequency)
		{
			FoundImplant = foundImplant;
			CalibrationData = calibrationData;
			IntegrityMeasurement = integrityMeasurement;
			MatrixMeasurement = matrixMeasurement;
			PolarizationResistanceMeasurement = polarizationResistanceMeasurement;
			HighLoadVoltage = highLoadVoltage;
			HighLoadVoltageOffset = highLoadVoltageOffset;
			ZeroLoadVoltage = zeroLoadVoltage;
			ZeroLoadVoltageOffset = zeroLoadVoltageOffset;
			SupplyVoltage = supplyVoltage;
			// The array is stored by reference, so later changes the caller makes to it show
			// through ComplianceLine.
			ComplianceLine = complianceLine;
			ChannelImpedances = channelImpedances;
			ShortCircuits = shortCircuits;
			OscillatorFrequency = oscillatorFrequency;
		}
    }
}
