using System;
using System.Linq;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Fitting.Contracts;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations;
using Dradedor.Legacy.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Maplaws;
using Dradedor.Legacy.Core.Fitting.Contracts.FittingMaps.Strategies;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Xunit;

public class FittingTests
{
    /// <summary>
    /// This is the hardware every map below is checked against. The implant serial is left empty.
    /// </summary>
    static HardwareDescription Opus4() => HardwareDescription.CreateForFitting(
        ProcessorType.AsteriaOpus4GylRite, "1", ImplantType.Sonata, "", ElectrodeArrayType.Mg24Standard);

    /// <summary>
    /// Every channel is enabled with the same stimulation, so only the ratio and the channel count
    /// change between cases.
    /// </summary>
    static FittingMap Map(double ratio, int channels) => new FittingMap(
        Opus4(), "map", null, default, new Volume(), null, new Fs2Strategy(), true, 1,
        new FrequencyBandDistribution(FrequencyBandDistributionType.Logarithmic, 100, 8500, new FrequencyBand[0]),
        new LogarithmicMaplaw(500), ratio,
        Enumerable.Range(0, channels).Select(i => new FittingChannel(
            new ElectrodeChannel((byte)i, new ElectrodeChannelStateDescription(ElectrodeChannelState.Enabled, default)),
            false, 0, new Stimulation(1e-8, 1e-9, 3e-5, 1e-5), null)).ToList(),
        new ProductInformation("Fitting", "1.0", null, null, null), DateTime.Now, DateTime.Now);

    /// <summary>
    /// 2.5 is accepted and a value just above it is out of range, so 2.5 is an inclusive upper
    /// bound. With 8 channels the map is refused, where 12 are accepted.
    /// </summary>
    [Theory]
    [InlineData(2.5, 12, null)]
    [InlineData(2.5000001, 12, typeof(ArgumentOutOfRangeException))]
    [InlineData(2.5, 8, typeof(ArgumentException))]
    public void FittingMapIsCheckedAgainstHardware(double ratio, int channels, Type refused)
    {
        var error = Record.Exception(() => Map(ratio, channels));
        Assert.Equal(refused, error?.GetType());
        // The map is built again because Record.Exception does not keep the result.
        if (error == null) Assert.Equal(StrategyType.Fs2Strategy, Map(ratio, channels).Strategy.Type);
    }

    /// <summary>
    /// "100500" gives 500, and "A200100" gives 100 | 0x78000000 = 0x78000064. An empty serial
    /// counts as missing, and a two-digit serial is refused.
    /// </summary>
    [Theory]
    [InlineData("A200100", 100 | (0x7800 << 16), null)]
    [InlineData("100500", 500, null)]
    [InlineData("", 0, typeof(ArgumentNullException))]
    [InlineData("99", 0, typeof(ArgumentException))]
    public void PulsarSerialIsConvertedOrRefused(string serial, int physical, Type refused)
    {
        HardwareDescription hd = null;
        var error = Record.Exception(() => hd = HardwareDescription.CreateForFitting(
            ProcessorType.Naida4CiLeft, "1", ImplantType.Pulsar, serial, ElectrodeArrayType.Mg8Norm));
        Assert.Equal(refused, error?.GetType());
        if (error == null) Assert.Equal(physical, hd.Implant.PhysicalSerialNumber);
    }

    /// <summary>
    /// Coil logging needs both a DCoilT and processor logging. With coil logging off, a plain DCoil
    /// is accepted.
    /// </summary>
    [Theory]
    [InlineData(CoilType.DCoilT, true, true, true)]
    [InlineData(CoilType.DCoil, true, true, false)]
    [InlineData(CoilType.DCoilT, false, true, false)]
    [InlineData(CoilType.DCoil, true, false, true)]
    public void CoilDataLoggingNeedsDCoilTAndProcessorLogging(CoilType coil, bool processor, bool forCoil, bool accepted)
    {
        var hd = HardwareDescription.CreateForConfiguration(
            ProcessorType.AsteriaOpus4PwrLeft, "1", coil, ImplantType.Sonata, "", ElectrodeArrayType.Mg24Standard);
        var error = Record.Exception(() => new DataLoggingConfiguration(hd, processor, forCoil));
        Assert.Equal(accepted, error == null);
    }

    [Fact]
    public void AsmFittingPresetSetsEveryFeatureAndAutomaticModeRefusesThem()
    {
        var asm = AsmConfiguration.CreateForFitting(Opus4(), 2.0);
        Assert.Equal(BeamFormingMode.Adaptive, asm.BeamForming.Value.Mode);
        // Beam forming taken from the accepted fitting preset is still refused once an automatic
        // scene mode is given.
        Assert.Throws<ArgumentException>(() => new AsmConfiguration(Opus4(), 2.0, 0.75, AutomaticSceneMode.Mild,
            asm.BeamForming, null, null, null));
    }
}
