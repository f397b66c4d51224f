/*
 * Turns fitting-map edits into filter pipelines: each public method assembles a FilterStack of map
 * filters and returns whatever that stack produces from the given map. Most methods end with the
 * set-map pipeline from CreateSetMap, which chooses a strategy-specific sequence by the map's
 * Strategy.Type, so those edits are followed by the same recalculation. FilterStack.Add flattens
 * nested stacks, so the stacks returned by the private Create helpers merge into the caller's
 * stack as one flat list. The controller keeps no state, and every call builds fresh filter
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Audiograms;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Core.Fitting.Contracts.Fitting.Filters;
using Dradedor.Core.Fitting.Contracts.Fitting.Filters.FittingMapFilters;
using Dradedor.Core.Fitting.Contracts.Fitting.Filters.HardwareData;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Filters.Contracts;

namespace Dradedor.Core.Fitting.Contracts.Fitting
{
	/// <summary>
	/// Implements the functionality that is common to all software platforms and which centers around the creation of Maps (<see cref="FittingMap"/>) and handling changes to Maps.
	/// Included in this is updating a Map (e.g. by changing a parameter that influences how the Map sounds) and validating a received Map.
	/// 
	/// It is not necessary to update all software platforms' contracts when adding functionality here. This may however lead to missing features in some software platforms.
	/// </summary>
	public class FittingController
	{
		/// <summary>
		/// Builds a map from fixed defaults plus the caller's hardware, name, optional
		/// measurements, audiogram and contacts dictionary, then passes it through the filter stack
		/// below and returns that result.
		/// </summary>
		public FittingMap CreateFittingMap(
			ProductInformation softwareProduct,
			HardwareDescription hardwareDescription,
			string name,
			Optional<InitialMclSource> initialMclSource,
			Optional<IftMeasurement> iftMeasurement,
			Optional<Audiogram> audiogram,
			IReadOnlyDictionary<byte, double> otoplanContacts)
		{
			// The time is read once, so both time fields of the new map get the same value.
			var now = DateTime.Now;

			var hardwareSetData = new HardwareSetData(hardwareDescription);

			// Creates one channel per electrode channel of the hardware's array, indexed 0 to n-1,
			// so 12 electrode channels give indices 0..11. Each starts with the bool argument
			// false, an all-zero Stimulation and a 0–0 FrequencyBand. Because the index is cast to
			// byte, the indices stay distinct only for up to 256 channels.
			var fittingChannels = new FittingChannel[hardwareDescription.ElectrodeArray.NumberOfElectrodeChannels];
			for (int i = 0; i < fittingChannels.Length; i++)
				fittingChannels[i] = new FittingChannel((byte)i, false, new Stimulation(0, 0, 0, 0, 0), new FrequencyBand(0, 0));

			// The arguments are positional and must follow the FittingMap constructor's order. The
			// defaults include an HdcisStrategy, a logarithmic Maplaw and an empty
			// disabled-channel array.
			var map = new FittingMap(
				default(Guid),
				hardwareDescription,
				name,
				initialMclSource,
				iftMeasurement,
				new Volume(VolumeMode.Ingegneria, 75, 0, 100),
				null,
				new HdcisStrategy(
					true,
					2000,
					PulseShape.Monophasic,
					2.1 / 1000000,
					default(Optional<StimulationCalculationResults>)),
				true,
				0.5,
				FrequencyBandDistributionType.GreenwoodFunction,
				new Maplaw(MaplawType.Logarithmic),
				3,
				fittingChannels,
				new DisabledElectrodeChannel[] { },
				audiogram,
				otoplanContacts,
				softwareProduct,
				now,
				now);

			// The frequency bands are reset before they are linked, and the set-map pipeline runs
			// last, on the linked bands.
			var filters = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
							new ResetFrequencyBandDistribution(),
							new LinkFrequencyBands(),
							CreateSetMap(true)
						});
			return filters.Apply(map);
		}

		/// <summary>
		/// SetMcl is applied only to the listed channel indices through ModifyChannelsByIndex, and
		/// the set-map pipeline then recalculates the map.
		/// </summary>
		public FittingMap SetMcl(FittingMap fittingMap, double mcl, params int[] channelIndices)
		{
			var filters = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
				CreateSetMcl(mcl, channelIndices),
				CreateSetMap(true)
			});
			return filters.Apply(fittingMap);
		}

		public FittingMap SetThr(FittingMap fittingMap, double thr, params int[] channelIndices)
		{
			var filters = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
				CreateSetThr(thr, channelIndices),
				CreateSetMap(true)
			});
			return filters.Apply(fittingMap);
		}

		/// <summary>
		/// The nullable thr is passed unchanged to the channel-level SetStimulationParameters
		/// filter, together with mcl and minPhaseDuration.
		/// </summary>
		public FittingMap SetStimulationParameters(FittingMap fittingMap, double mcl, double? thr, double minPhaseDuration, params int[] channelIndices)
		{
			var filters = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
				CreateSetStimulationParameters(mcl, thr, minPhaseDuration, channelIndices),
				CreateSetMap(true)
			});
			return filters.Apply(fittingMap);
		}

		/// <summary>
		/// SetThrLock runs first, so CreateAdjustThrIfLocked's ThrToMclLockPercentage check is
		/// evaluated on the map SetThrLock produced, and the set-map pipeline runs after both.
		/// </summary>
		public FittingMap SetThrPercentLock(FittingMap fittingMap, double? percentage)
		{
			var filters = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
				new SetThrLock(percentage),
				CreateAdjustThrIfLocked(),
				CreateSetMap(true)
			});
			return filters.Apply(fittingMap);
		}

		/// <summary>
		/// Unlike most edits, this one does not run the set-map pipeline. It sets the distribution
		/// type, then resets and links the bands, in that order.
		/// </summary>
		public FittingMap SetFrequencyBandDistribution(FittingMap fittingMap, FrequencyBandDistributionType distributionType)
		{
			var filters = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
				new SetFrequencyBandDistributionType(distributionType),
				new ResetFrequencyBandDistribution(),
				new LinkFrequencyBands()
			});
			return filters.Apply(fittingMap);
		}

		/// <summary>
		/// Only channelIndex is changed. The channels are then reordered by centre frequency before
		/// the optional linking, so linking runs on the reordered list.
		/// </summary>
		public FittingMap SetFrequencyBand(FittingMap fittingMap, FrequencyBand frequencies, int channelIndex, bool linkFrequencyBands)
		{
			var filters = new List<IFilter<FittingMap, FittingMap>>();
			filters.Add(CreateSetFrequencyBand(frequencies, channelIndex));
			filters.Add(new OrderFittingChannelsByCentreFrequency());
			if (linkFrequencyBands)
				filters.Add(new LinkFrequencyBands());
			filters.Add(CreateSetMap(true));
			return new FilterStack<FittingMap>(filters.ToArray()).Apply(fittingMap);
		}

		/// <summary>
		/// Disabling does not reorder the channels, unlike EnableChannel and SetFrequencyBand.
		/// Linking is optional, and the set-map pipeline always runs.
		/// </summary>
		public FittingMap DisableChannel(FittingMap fittingMap, int channelIndex, ElectrodeChannelDisabledReason reason, Optional<string> reasonUserSpecified, bool linkFrequencyBands)
		{
			var filters = new List<IFilter<FittingMap, FittingMap>>();
			filters.Add(new DisableFittingChannel(channelIndex, reason, reasonUserSpecified));
			if (linkFrequencyBands)
				filters.Add(new LinkFrequencyBands());
			filters.Add(CreateSetMap(true));
			return new FilterStack<FittingMap>(filters.ToArray()).Apply(fittingMap);
		}

		/// <summary>
		/// The re-enabled channel is followed by a reorder by centre frequency, placed before the
		/// optional linking as in SetFrequencyBand.
		/// </summary>
		public FittingMap EnableChannel(FittingMap fittingMap, int channelIndex, bool linkFrequencyBands)
		{
			var filters = new List<IFilter<FittingMap, FittingMap>>();
			filters.Add(new EnableFittingChannel(channelIndex));
			filters.Add(new OrderFittingChannelsByCentreFrequency());
			if (linkFrequencyBands)
				filters.Add(new LinkFrequencyBands());
			filters.Add(CreateSetMap(true));
			return new FilterStack<FittingMap>(filters.ToArray()).Apply(fittingMap);
		}

		public FittingMap LinkFrequencyBands(FittingMap fittingMap)
		{
			var filters = new List<IFilter<FittingMap, FittingMap>>();
			filters.Add(new OrderFittingChannelsByCentreFrequency());
			filters.Add(new LinkFrequencyBands());
			filters.Add(CreateSetMap(true));
			return new FilterStack<FittingMap>(filters.ToArray()).Apply(fittingMap);
		}

		/// <summary>
		/// Only the maplaw filter runs, and no set-map recalculation follows.
		/// </summary>
		public FittingMap SetMaplaw(FittingMap fittingMap, Maplaw mapLaw)
		{
			var filter = new SetMaplaw(mapLaw);
			return filter.Apply(fittingMap);
		}

		/// <summary>
		/// Wraps the strategy switch in a FilterStack, which gets flattened when added to a
		/// caller's stack. Every caller passes true, and the flag reaches only QtoAandPD.
		/// </summary>
		private IFilter<FittingMap, FittingMap> CreateSetMap(bool extrapolateChannels)
		{
			var filters = new List<IFilter<FittingMap, FittingMap>>();
			filters.Add(CreateStrategyManager(extrapolateChannels));
			return new FilterStack<FittingMap>(filters.ToArray());
		}

		/// <summary>
		/// Builds fresh QtoAandPD, MapAdjuster and StimulationRegimeOrganiser instances, in that
		/// order. It is called once per strategy branch, so the branches share no organiser
		/// objects.
		/// </summary>
		private IFilter<FittingMap, FittingMap> CreateStimulationRegimeOrganiser(bool extrapolateChannels)
		{
			var filters = new List<IFilter<FittingMap, FittingMap>>();
			filters.Add(new QtoAandPD(extrapolateChannels));
			filters.Add(new MapAdjuster());
			filters.Add(new StimulationRegimeOrganiser());
			return new FilterStack<FittingMap>(filters.ToArray());
		}

		private IFilter<FittingMap, FittingMap> CreateStrategyManager(bool extrapolateChannels)
		{
			var hdcisStrategyManagerFilter = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
				CreateStimulationRegimeOrganiser(extrapolateChannels),
				CreateHdcisStrategyManager()
			});

			var fsp4StrategyManagerFilter = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
				CreateStimulationRegimeOrganiser(extrapolateChannels),
				new Filters.FittingMapFilters.Strategies.FspStrategyManager()
			});

			// The FS4 and FS4_p branch runs its strategy manager before the regime organiser, the
			// reverse of the HDCIS and FSP branches.
			var fs4FsStrategyManagerFilter = new FilterStack<FittingMap>(new IFilter<FittingMap, FittingMap>[] {
				new Filters.FittingMapFilters.Strategies.Fs4StrategyManager(),
				CreateStimulationRegimeOrganiser(extrapolateChannels)
			});

			var unsupportedFilter = new Unsupported();

			// Each key is a separate lambda delegate, so adding them never collides. Default,
			// HDCIS and HDCIS_STAR map to the same stack instance, and Switch receives the
			// Unsupported filter as its second argument.
			var filterDictionary = new Dictionary<Func<FittingMap, bool>, IFilter<FittingMap, FittingMap>>();
			filterDictionary.Add(fm => fm.Strategy.Type == StrategyType.Default, hdcisStrategyManagerFilter);
			filterDictionary.Add(fm => fm.Strategy.Type == StrategyType.HDCIS, hdcisStrategyManagerFilter);
			filterDictionary.Add(fm => fm.Strategy.Type == StrategyType.HDCIS_STAR, hdcisStrategyManagerFilter);
			filterDictionary.Add(fm => fm.Strategy.Type == StrategyType.FS4, fs4FsStrategyManagerFilter);
			filterDictionary.Add(fm => fm.Strategy.Type == StrategyType.FS4_p, fs4FsStrategyManagerFilter);
			filterDictionary.Add(fm => fm.Strategy.Type == StrategyType.FSP, fsp4StrategyManagerFilter);
			return FilterCombinationFactory<FittingMap, FittingMap>.Switch(filterDictionary, unsupportedFilter);
		}

		/// <summary>
		/// Applies SetFineStructure(false) to every channel through ModifyAllChannels. It runs
		/// after the regime organiser in the HDCIS branch.
		/// </summary>
		private IFilter<FittingMap, FittingMap> CreateHdcisStrategyManager()
		{
			return new ModifyAllChannels(new Filters.FittingMapFilters.FittingChannels.SetFineStructure(false));
		}

		private IFilter<FittingMap, FittingMap> CreateSetStimulationParameters(double mcl, double? thr, double minPhaseDuration, params int[] channelIndices)
		{
			return new ModifyChannelsByIndex(
							new Filters.FittingMapFilters.FittingChannels.SetStimulationParameters(mcl, thr, minPhaseDuration),
							channelIndices);
		}

		private IFilter<FittingMap, FittingMap> CreateSetMcl(double mcl, params int[] channelIndices)
		{
			return new ModifyChannelsByIndex(
							new Filters.FittingMapFilters.FittingChannels.SetMcl(mcl),
							channelIndices);
		}

		private IFilter<FittingMap, FittingMap> CreateSetThr(double thr, params int[] channelIndices)
		{
			return new ModifyChannelsByIndex(
							new Filters.FittingMapFilters.FittingChannels.SetThr(thr),
							channelIndices);
		}

		/// <summary>
		/// Combines a predicate on ThrToMclLockPercentage.HasValue, SetThrFromMcl applied through
		/// ModifyAllChannels, and a Nop into one conditional filter for SetThrPercentLock.
		/// </summary>
		private IFilter<FittingMap, FittingMap> CreateAdjustThrIfLocked()
		{
			var alternate = new ModifyAllChannels(new Filters.FittingMapFilters.FittingChannels.SetThrFromMcl());
			var condition = FilterCombinationFactory<FittingMap, FittingMap>.Conditional(fm => fm.ThrToMclLockPercentage.HasValue, alternate, new Nop());
			return condition;
		}

		/// <summary>
		/// Wraps the single index in an array so that the same ModifyChannelsByIndex path used for
		/// several indices is reused.
		/// </summary>
		private IFilter<FittingMap, FittingMap> CreateSetFrequencyBand(FrequencyBand frequencies, int channelIndex)
		{
			return new ModifyChannelsByIndex(
							new Filters.FittingMapFilters.FittingChannels.SetFrequencyBand(frequencies),
							new int[] { channelIndex });
		}
	}
}
