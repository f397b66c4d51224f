using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Certificates;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Core.Fitting.Contracts.MapConstraints;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters
{
    /// <summary>
    /// Provides common functionality for FittingMap filters.
    /// </summary>
    public abstract class FittingMapFilterBase : IFilter<FittingMap, FittingMap>
    {
        // I don't like where this is heading, however all it really is, is common interface
        // to the FittingMap constructor and is probably the right place to put it.
        protected FittingMapProperties fittingMapProperties;

        /// <summary>
        /// Copied lists, so filters can reorder or replace entries without changing the input map.
        /// </summary>
        protected List<FittingChannel> fittingChannels;
        protected List<ActionCertificate> stimulationRegimeCertificates;

        /// <summary>
        /// Strategy settings are read so filters can inspect them, but Assemble passes the strategy
        /// object itself, not these values.
        /// </summary>
        protected bool strategyChannelSelectionMode;
        protected double strategyRate;
        protected PulseShape strategyPulseShape;
        protected double strategyPhaseDuration;
        protected double strategyInterPhaseGap;
        protected PulsePolarity strategyPulsePolarity;
        protected Strategy strategyObject;

        protected FrequencyBandDistributionType frequencyBandDistributionType;
        protected Maplaw maplaw;

        protected StrategyType strategyType;
        protected double? thrToMclLockPercentage;
        protected HardwareDescription hardwareDescription;

        // Concrete filters must implement this to do the specifics of mapping input to output.
        public abstract FittingMap Apply(FittingMap input);

        /// <summary>
        /// Disassembles the input into distinct properties.
        /// </summary>
        /// <param name="input">The map to disassemble.</param>
        protected void Disassemble(FittingMap input)
        {
            // Input parameters - public properties of the class.
            fittingMapProperties = input.Properties;
            // ToList copies the channels so changes stay local to the output map.
            fittingChannels = input.FittingChannels.ToList();
            strategyObject = input.Strategy;
            frequencyBandDistributionType = input.FrequencyBandDistributionType;
            maplaw = input.Maplaw;
            // Reads through Strategy, so a map with no strategy fails here.
            strategyType = input.Strategy.Type;
            thrToMclLockPercentage = input.Properties.ThrLock;
            hardwareDescription = input.HardwareDescription;

            // Pseudo input parameters - not public properties of the object, but are needed for
            // property control and need to live somewhere.
            stimulationRegimeCertificates = input.StimulationRegimeCertificates.ToList();
            strategyRate = input.Strategy.StimulationRate;
            strategyPulseShape = input.Strategy.PulseShape;
            // The strategy holds no phase duration or channel selection mode; those fields stay unset.
            strategyInterPhaseGap = input.Strategy.InterPhaseGap;
            strategyPulsePolarity = input.Strategy.PulsePolarity;
        }

        /// <summary>
        /// Assembles the output by combining properties back into a new object.
        /// </summary>
        /// <returns>The output assembled using the properties.</returns>
        protected FittingMap Assemble()
        {
            // Only channels, distribution type, map law, certificates, properties (with the THR lock)
            // and hardware reach the new map; other fields affect the output only through AssembleStrategy.
            fittingMapProperties.ThrLock = thrToMclLockPercentage;
            return new FittingMap(fittingChannels,
                AssembleStrategy(),
                frequencyBandDistributionType,
                maplaw,
                stimulationRegimeCertificates,
                fittingMapProperties,
                hardwareDescription);
        }

        /// <summary>
        /// Override to build a new strategy; the default returns the input strategy unchanged.
        /// </summary>
        protected virtual Strategy AssembleStrategy()
        {
            // Not all filters require a strategy object to be assmebled here, for these
            // simply return the original object.
            return strategyObject;
        }

        // To make sure logs include this useful info.
        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
