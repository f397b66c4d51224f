/*
 * Runs the polarization resistance measurement through a MeasurementPipe and keeps the raw
 * per-group results. The internal constructor supplies the pipe and the found implant used by
 * Measure. The public constructor only wraps existing results. Measure builds one setup group per
 * value in a fixed list and stores the pipe's output as MeasurementResults, one result list per
 * group.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Pift.Measurements;
using System.Collections.Generic;

namespace Dradedor.Core.Pift.Contracts.Measurements
{
    /// <summary>
    /// Contains the resulst of the polarization resistance measurement.
    /// </summary>
    public class PolarizationResistanceMeasurement
    {
        private readonly MeasurementPipe pipe;
        private readonly ImplantInfo foundImplant;

        /// <summary>
        /// Initializes a new instance of the <see cref="PolarizationResistanceMeasurement"/> class.
        /// </summary>
        internal PolarizationResistanceMeasurement(MeasurementPipe pipe, ImplantInfo foundImplant)
        {
            this.pipe = pipe;
            this.foundImplant = foundImplant;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PolarizationResistanceMeasurement" /> class.
        /// </summary>
        /// <param name="measurementResults">The measurement results.</param>
        public PolarizationResistanceMeasurement(IList<IList<PiftValue>> measurementResults)
        {
            this.MeasurementResults = measurementResults;
        }

        /// <summary>
        /// Gets the measurement results.
        /// </summary>
        public IList<IList<PiftValue>> MeasurementResults { get; private set; }

        internal void Measure()
        {
            IList<IList<PiftSingleVoltageSetup>> setupGroups = this.CreatePolarizationResistanceSetupGroups();
            // Passes true as the pipe's remeasure flag, and overwrites any results given to the
            // public constructor.
            this.MeasurementResults = this.pipe.Measure(setupGroups, true);
        }

        private IList<IList<PiftSingleVoltageSetup>> CreatePolarizationResistanceSetupGroups()
        {
            IList<IList<PiftSingleVoltageSetup>> setupGroups = new List<IList<PiftSingleVoltageSetup>>();

            // Each value becomes the fifth setup argument of one group, so the results hold eight
            // groups in this order.
            int[] measurementValues = new int[] { 2,
                                                  4,
                                                  8,
                                                  14,
                                                  16,
                                                  32,
                                                  64,
                                                  128 };

            foreach (int measurementValue in measurementValues)
            {
                IList<PiftSingleVoltageSetup> setups = new List<PiftSingleVoltageSetup>();

                for (int i = 0; i < 16; i++)
                {
                    // Only channels accepted by PiftChannelInfo.IsExternal get a setup. Each setup
                    // stimulates and measures the same channel i.
                    if (PiftChannelInfo.IsExternal(i))
                    {
                        // Negative polarity. Prime implants use PiftOnlyZeroTo818milliV and all
                        // other implants use ZeroTo2200milliV.
                        setups.Add(new PiftSingleVoltageSetup(this.foundImplant.ImplantType == ImplantType.Prime ? TelemetrySignalRange.PiftOnlyZeroTo818milliV : TelemetrySignalRange.ZeroTo2200milliV, PulsePolarity.Negative, 0, 28, measurementValue, i, i));
                    }
                }

                setupGroups.Add(setups);
            }

            return setupGroups;
        }
    }
}
