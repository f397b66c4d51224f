/*
 * Derives per-channel impedances and a ground path impedance from a flattened 16 by 16 voltage
 * matrix, where entry y*16+x is the voltage on measured channel x while channel y is stimulated.
 * The internal constructor sets steps in a fixed order. It first stores the current through the
 * calibrated resistor, taken from the channel 15 diagonal. It then fills Impedances for external
 * channels. Only then does it evaluate the ground path, because that evaluation reads the stored
 * impedance statuses. Channels 9, 11, 13 and 15 are internal and get an empty Optional. The public
 * constructor only stores values that were already computed.
 */
using Dradedor.Core.Pift.Contracts.ShortCircuitDetection;
using Dradedor.Core.Utility.Common;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Pift.Contracts.Impedances
{
    public class ChannelImpedances
    {
        /// <summary>
        /// Shunt value used in both impedance formulas. It is also used to subtract the shunt
        /// leakage current from the calibrated source current.
        /// </summary>
        private const double shuntResistor = 120000.0; // Unit: Ohm
        private const double calibratedResistor = 5000.0; // Unit: Ohm
        private const int channelCount = 16;
        private const int channelIndex9 = 9;
        private const int channelIndex11 = 11;
        private const int channelIndex13 = 13;
        private const int channelIndex15 = 15;
        /// <summary>
        /// A channel whose impedance is below this many ohms is Low. The same value is the margin
        /// in the linear ground path comparison against the smallest channel impedance.
        /// </summary>
        private const double thresholdPlausibleImpedance = 1000.0;
        /// <summary>
        /// Within 1E-10 of zero, every uncalibrated channel impedance becomes double.MaxValue and
        /// the ground path becomes Unsafe.
        /// </summary>
        private readonly double currentAtCalibratedResistor;

        internal ChannelImpedances(IList<PiftValue> voltageMatrix, ImplantCalibrationData calibrationData, double? uLinLimit, PiftIntegrityState[] integrityStates, double groundPathLevel, ShortCircuits shortCircuits)
        {
            // Index 255 is 15*16+15, the channel 15 diagonal. Voltage.Value throws
            // InvalidOperationException if that voltage is null.
            this.currentAtCalibratedResistor = voltageMatrix[255].Voltage.Value / calibratedResistor;

            this.Impedances = new Optional<ChannelImpedance>[channelCount];
            for (int i = 0; i < channelCount; i++)
            {
                if (this.IsInternal(i))
                {
                    this.Impedances[i] = Optional<ChannelImpedance>.Empty;
                }
                else
                {
                    double impedanceValue = this.GetChannelImpedanceValue(i, voltageMatrix, calibrationData);
                    // NonLinear comes from the channel's own diagonal entry. The status is decided
                    // from the matrix and from the value just computed.
                    this.Impedances[i] = new ChannelImpedance(impedanceValue, this.GetChannelImpedanceStatus(i, impedanceValue, voltageMatrix), voltageMatrix[(i * channelCount) + i].NonLinear.Value);
                }
            }

            (double? GroundPathImpedance, PiftGroundPathImpedanceStatus? GroundPathImpedanceStatus) = this.EvaluateGroundPathImpedance(uLinLimit.Value, shortCircuits, integrityStates, voltageMatrix, groundPathLevel);
            this.GroundPathImpedance = GroundPathImpedance;
            this.GroundPathImpedanceStatus = GroundPathImpedanceStatus;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelImpedances"/> class.
        /// </summary>
        public ChannelImpedances(Optional<ChannelImpedance>[] impedances, double currentAtCalibratedResistor, double? groundPathImpedance, PiftGroundPathImpedanceStatus? groundPathImpedanceStatus)
        {
            this.Impedances = impedances;
            this.currentAtCalibratedResistor = currentAtCalibratedResistor;
            this.GroundPathImpedance = groundPathImpedance;
            this.GroundPathImpedanceStatus = groundPathImpedanceStatus;
        }

        /// <summary>
        /// Gets the psift-calculated channel impedance
        /// </summary>
        public Optional<ChannelImpedance>[] Impedances { get; }

        /// <summary>
        /// Gets the ground path impedance (which is a common path for all circuits).
        /// </summary>
        public double? GroundPathImpedance { get; }

        public PiftGroundPathImpedanceStatus? GroundPathImpedanceStatus { get; }

        /// <summary>
        /// A channel is High when its diagonal voltage exceeds 95% of the channel 9 diagonal (index
        /// 153). If either voltage is null, the lifted comparison yields false and the channel is
        /// not High.
        /// </summary>
        private bool IsChannelImpedanceHigh(int channelIndex, IList<PiftValue> voltageMatrix)
        {
            double? diagonalValue = voltageMatrix[(channelIndex * channelCount) + channelIndex].Voltage;
            double? boundary = 0.95 * voltageMatrix[153].Voltage;
            return diagonalValue > boundary;
        }

        private double GetChannelImpedanceValue(int channelIndex, IList<PiftValue> voltageMatrix, ImplantCalibrationData calibrationData)
        {
            double channelImpedanceValue;
            if (calibrationData != null)
            {
                /*
                 * If calibration data are available use actual current.
                 * Otherwise the current calculated for the calibration resistor is used.
                 */
                double vrshunt = voltageMatrix[(channelIndex * channelCount) + channelIndex].Voltage.Value;
                // Example: vrshunt 2.4 V with a 0.001 A source gives 2.4 / (0.001 - 2.4/120000) =
                // 2.4 / 0.00098, about 2449 ohms.
                channelImpedanceValue = vrshunt / (calibrationData.CurrentSources[channelIndex].MaxCurrentRange0Positiv - (vrshunt / shuntResistor));
            }
            else
            {
                // currentAtCalibratedResistor is only tested for zero here. The formula below uses
                // the raw channel 15 and diagonal voltages directly.
                if (new FloatComparer(1E-10).Equal(this.currentAtCalibratedResistor, 0))
                {
                    channelImpedanceValue = double.MaxValue;
                }
                else
                {
                    // Example: a channel 15 diagonal of 0.5 V and a channel diagonal of 2 V give
                    // 25*0.5/2 - 1 = 5.25, so 120000 / 5.25, about 22857 ohms.
                    channelImpedanceValue = (shuntResistor / ((25.0 * voltageMatrix[255].Voltage.Value / voltageMatrix[(channelIndex * channelCount) + channelIndex].Voltage.Value) - 1.0));
                }
            }

            return channelImpedanceValue;
        }

        /// <summary>
        /// High takes precedence over Low. A channel whose diagonal is near the channel 9 level is
        /// High even if its computed value is under 1000 ohms.
        /// </summary>
        private PiftImpedanceStatus GetChannelImpedanceStatus(int channel, double impedanceValue, IList<PiftValue> voltageMatrix)
        {
            if (this.IsChannelImpedanceHigh(channel, voltageMatrix))
            {
                return PiftImpedanceStatus.High;
            }
            else if (this.IsChannelImpedanceLow(impedanceValue))
            {
                return PiftImpedanceStatus.Low;
            }
            else
            {
                return PiftImpedanceStatus.Ok;
            }
        }

        private bool IsChannelImpedanceLow(double impedanceValue)
        {
            return impedanceValue < thresholdPlausibleImpedance;
        }

        private (double? GroundPathImpedance, PiftGroundPathImpedanceStatus? GroundPathImpedanceStatus) EvaluateGroundPathImpedance(double uLinLimit, ShortCircuits shortCircuits, PiftIntegrityState[] integrityStates, IList<PiftValue> voltageMatrix, double groundPathLevel)
        {
            // With no current through the calibrated resistor, the path is reported as
            // double.MaxValue and Unsafe before any average is attempted.
            if (new FloatComparer(1E-10).Equal(this.currentAtCalibratedResistor, 0))
            {
                return (double.MaxValue, PiftGroundPathImpedanceStatus.Unsafe);
            }

            double? calculatedGroundPathImpedance = this.CalculateAverageGroundPathImpedance(uLinLimit, shortCircuits, integrityStates, voltageMatrix);

            // Internal channels are left out, so only external channels count for the minimum and
            // for All.
            IEnumerable<Optional<ChannelImpedance>> dataGroundPathImpedances = this.Impedances.Where((x, index) => !this.IsInternal(index)).ToList();
            // An external channel without a value counts as double.MaxValue, so it can never
            // become the minimum.
            double minGroundPathImpedance = dataGroundPathImpedances.Min(x => x.HasValue ? x.Value.Impedance : double.MaxValue);

            // This is true only when every external channel is present and nonlinear.
            bool isNonLinear = dataGroundPathImpedances.All(x => x.HasValue && x.Value.NonLinear);

            // Fewer than three usable channels in the average yields neither a ground path value
            // nor a status.
            if (!calculatedGroundPathImpedance.HasValue)
            {
                return (null, null);
            }

            // An average at or above groundPathLevel is Unsafe and keeps the average as the
            // reported value. Invalid short circuit data gives the same result.
            if (calculatedGroundPathImpedance.Value >= groundPathLevel || shortCircuits.AreShortCircuitsValid == false)
            {
                return (calculatedGroundPathImpedance.Value, PiftGroundPathImpedanceStatus.Unsafe);
            }

            if (isNonLinear)
            {
                // When every external channel is nonlinear, an average above the smallest channel
                // impedance is replaced by that minimum and marked Unsafe.
                if (calculatedGroundPathImpedance.Value > minGroundPathImpedance)
                {
                    return (minGroundPathImpedance, PiftGroundPathImpedanceStatus.Unsafe);
                }

                return (calculatedGroundPathImpedance, PiftGroundPathImpedanceStatus.Ok);
            }

            // In the linear case, take a minimum of 3000 ohms. An average of 2500 is above 3000 -
            // 1000, so 3000 is returned. An average of 1500 is returned as is. Both results are
            // Ok.
            if (calculatedGroundPathImpedance > minGroundPathImpedance - thresholdPlausibleImpedance)
            {
                return (minGroundPathImpedance, PiftGroundPathImpedanceStatus.Ok);
            }

            return (calculatedGroundPathImpedance, PiftGroundPathImpedanceStatus.Ok);
        }

        /// <summary>
        /// Sums, over external channels that have a usable average voltage, that voltage divided by
        /// the approximate stimulation current at the channel's diagonal voltage. It returns the
        /// mean, or null below three channels.
        /// </summary>
        private double? CalculateAverageGroundPathImpedance(double uLinLimit, ShortCircuits shortCircuits, PiftIntegrityState[] integrityStates, IList<PiftValue> voltageMatrix)
        {
            double groundPathTotal = 0;
            int count = 0;

            double voltageAtChannel15 = voltageMatrix[255].Voltage.Value;
            double voltageAtChannel9 = voltageMatrix[153].Voltage.Value;
            for (int i = 0; i < channelCount; i++)
            {
                if (!this.IsInternal(i))
                {
                    double? averageVoltage = this.CalculateAverageVoltage(i, shortCircuits, integrityStates, voltageMatrix);
                    if (averageVoltage.HasValue)
                    {
                        double value = voltageMatrix[(i * channelCount) + i].Voltage.Value;
                        groundPathTotal += averageVoltage.Value / this.ApproximateStimulationCurrent(value, voltageAtChannel15, voltageAtChannel9, uLinLimit);
                        count++;
                    }
                }
            }

            return count < 3 ? (double?)null : groundPathTotal / count;
        }

        /// <summary>
        /// Averages a stimulated channel's row entries measured on the other external channels.
        /// Both channels must be not High, not short-circuited and have integrity Ok. Three or more
        /// entries are needed, else null. Impedances must already be filled, because Value is read
        /// on them.
        /// </summary>
        private double? CalculateAverageVoltage(int stimulatedChannelIndex, ShortCircuits shortCircuits, PiftIntegrityState[] integrityStates, IList<PiftValue> voltageMatrix)
        {
            double averageVoltage = 0;
            int averageCount = 0;
            if (this.Impedances[stimulatedChannelIndex].Value.ImpedanceStatus != PiftImpedanceStatus.High &&
                !shortCircuits.IsShortCircuitChannel(stimulatedChannelIndex) &&
                integrityStates[stimulatedChannelIndex] == PiftIntegrityState.Ok)
            {
                for (int measured = 0; measured < channelCount; measured++)
                {
                    if (!this.IsInternal(measured) &&
                        measured != stimulatedChannelIndex &&
                        this.Impedances[measured].Value.ImpedanceStatus != PiftImpedanceStatus.High &&
                        !shortCircuits.IsShortCircuitChannel(measured) &&
                        integrityStates[measured] == PiftIntegrityState.Ok)
                    {
                        averageVoltage += voltageMatrix[(stimulatedChannelIndex * channelCount) + measured].Voltage.Value;
                        averageCount += 1;
                    }
                }
            }

            return averageCount < 3 ? (double?)null : averageVoltage / averageCount;
        }

        /// <summary>
        /// At or below uLinLimit, the current is the channel 15 diagonal over 4800. Above it, the
        /// current is interpolated linearly toward the channel 9 diagonal over the shunt. Example:
        /// V15 0.48, V9 6, uLinLimit 4, voltage 5 gives 0.0001 + ((0.00005 - 0.0001)/2)*1 =
        /// 0.000075 A.
        /// </summary>
        private double ApproximateStimulationCurrent(double voltage, double voltageAtChannel15, double voltageAtChannel9, double uLinLimit)
        {
            double currentAtChannel15 = voltageAtChannel15 / 4800;
            double currentAtChannel9 = voltageAtChannel9 / shuntResistor;

            return voltage <= uLinLimit
                ? currentAtChannel15
                : (((currentAtChannel9 - currentAtChannel15) / (voltageAtChannel9 - uLinLimit)) * (voltage - uLinLimit)) + currentAtChannel15;
        }

        /// <summary>
        /// Same internal channel set as MatrixMeasurement.IsInternal.
        /// </summary>
        private bool IsInternal(int index)
        {
            return index == channelIndex9 || index == channelIndex11 || index == channelIndex13 || index == channelIndex15;
        }
    }
}
