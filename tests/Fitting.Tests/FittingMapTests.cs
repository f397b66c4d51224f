using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.Fitting;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Xunit;

public class FittingMapTests
{
    /// <summary>
    /// One controller is shared by all tests; NewMap builds a fresh map on each call.
    /// </summary>
    private static readonly FittingController Controller = new FittingController();

    private static readonly HardwareDescription Hardware =
        new HardwareDescription(ProcessorType.Opus4, "P1", ProcessorCoilType.DCoil, ImplantType.CI532, "I1", ElectrodeArrayType.Flex28);

    private static FittingMap NewMap() => Controller.CreateFittingMap(
        new ProductInformation("Fitting", "1", "Opus4", "1", "S1"), Hardware,
        "map", default, default, default, new Dictionary<byte, double>());

    [Fact]
    public void NewMapSpreadsTheBandsOverTheHardwareRange()
    {
        var bands = NewMap().FittingChannels.Select(c => c.FrequencyBand).ToList();
        // A new map has 12 channels whose bands run from 100 Hz up to 8500 Hz.
        Assert.Equal(12, bands.Count);
        Assert.Equal(100.0, bands[0].LowerFrequency);
        Assert.Equal(8500.0, bands[11].UpperFrequency);
    }

    /// <summary>
    /// 50 Hz lies below 100 Hz and 9000 Hz lies above 8500 Hz.
    /// </summary>
    [Theory]
    [InlineData(200, 400, true)]
    [InlineData(50, 400, false)]
    [InlineData(200, 9000, false)]
    public void FrequencyBandIsCheckedAgainstTheHardwareLimits(double lower, double upper, bool allowed)
    {
        var map = NewMap();
        Func<FittingMap> set = () => Controller.SetFrequencyBand(map, new FrequencyBand(lower, upper), 0, false);
        if (allowed)
            Assert.Equal(lower, set().FittingChannels.Single(c => c.ElectrodeChannelIndex == 0).FrequencyBand.LowerFrequency);
        else
            Assert.Throws<ArgumentException>(set);
    }

    [Fact]
    public void ThrLockDerivesThresholdsFromMcl()
    {
        // 400e-6 ends up as channel 3's MCL, as the 25% lock below shows.
        var map = Controller.SetStimulationParameters(NewMap(), 400e-6, 10e-6, 0, 3);
        map = Controller.SetThrPercentLock(map, 25);
        Assert.Equal(25, map.ThrToMclLockPercentage);
        // 25% of 400e-6 = 100e-6, compared to 12 decimal places.
        Assert.Equal(100e-6, map.FittingChannels.Single(c => c.ElectrodeChannelIndex == 3).Stimulation.Thr, 12);
    }

    [Theory]
    [InlineData(3.0, 12, null)]
    [InlineData(2.6, 12, typeof(ArgumentOutOfRangeException))]
    [InlineData(3.0, 11, typeof(ArgumentException))]
    public void MapIsCheckedAgainstItsConstraints(double compressionRatio, int channels, Type refusal)
    {
        var map = NewMap();
        // Every other argument comes from a valid new map, so only the ratio or the channel count
        // can cause a refusal.
        Func<FittingMap> build = () => new FittingMap(Hardware, "m", default, default, map.Volume, null, map.Strategy, true, 0.5,
            map.FrequencyBandDistributionType, map.Maplaw, compressionRatio, map.FittingChannels.Take(channels).ToList(),
            map.DisabledElectrodeChannels, default, map.OtoplanContacts, map.LastModifiedBy, DateTime.Now, DateTime.Now);
        if (refusal == null)
            Assert.Equal(compressionRatio, build().CompressionRatio);
        else
            Assert.Throws(refusal, build);
    }
}
