/*
 * Tests for the legacy ASP2 parameter images: writing metadata into system, program and DSP bank
 * images and reading it back, a trim pattern image whose checksum rejects changed bytes, a
 * Nelder-Mead minimum search, and the signed 8-bit fixed-point format.
 */
using System;
using Dradedor.Legacy.SignalProcessing.Asp2.FixedPointArithmetic;
using Dradedor.Legacy.SignalProcessing.Asp2.Metadata;
using Dradedor.Legacy.SignalProcessing.Asp2.ParameterSets;
using Dradedor.Legacy.SignalProcessing.Asp2.Utility;
using Xunit;

public class BankImageTests
{
    [Fact]
    public void SystemBankImageReadsBackTheMetadata()
    {
        // Nondefault values go into scalar fields, three arrays and one flag, so the round trip
        // covers each kind of field.
        var md = new SystemBankMetadata(0x123456) { ProgramNumber = 3, RemoteControlInterface = RemoteControlInterface.WirelessModule, ThresholdUpEnabled = false };
        md.Volumes[2] = 17;
        md.Thresholds[1] = 40;
        md.SwitchToProgramEnabled[6] = true;

        byte[] image = new SystemBankParameterSet(md).CreateImage(true);
        // The metadata is rebuilt only from the image bytes, through a parameter set parsed from
        // them.
        var back = new SystemBankMetadata(new SystemBankParameterSet(image));

        Assert.Equal(0x123456, back.ProcessorId);
        Assert.Equal(3, back.ProgramNumber);
        Assert.Equal(RemoteControlInterface.WirelessModule, back.RemoteControlInterface);
        Assert.Equal(17, back.Volumes[2]);
        Assert.Equal(40, back.Thresholds[1]);
        Assert.True(back.SwitchToProgramEnabled[6]);
        Assert.False(back.ThresholdUpEnabled);
        // ThresholdDownEnabled is never set, yet comes back true, so its default survives the
        // round trip.
        Assert.True(back.ThresholdDownEnabled);
    }

    [Fact]
    public void ProgramAndDspBanksAreAssembledFromDefaultMetadata()
    {
        var program = new ProgramBankParameterSet(new ProgramBankMetadata());
        byte[] image = program.CreateImage(true);
        // The image holds exactly SizeInBits / 8 bytes, so the set's bit size divides into whole
        // bytes.
        Assert.Equal(program.SizeInBits() / 8, image.Length);

        var system = new DspSystemBankParameterSet(new DspSystemBankMetadata());
        Assert.Equal(system.SizeInBits() / 8, system.CreateImage(true).Length);
        var setting = new DspSettingParameterSet(0, new DspSettingMetadata(), new DspSystemBankMetadata(), new ProgramBankMetadata());
        Assert.NotEmpty(setting.CreateImage(true));
    }

    [Fact]
    public void NelderMeadSearchesEveryAxisFromAZeroStart()
    {
        // The function is the squared distance to (1, 2), so its minimum is 0 there; the search
        // starts from the origin with 2, 200 and 1e-6 as the other arguments.
        var minimum = SimplexFunction.FindMinimumNelderMead(p => Math.Pow(p.Coords[0] - 1, 2) + Math.Pow(p.Coords[1] - 2, 2),
            2, 200, new SimplexFunction.Point(new[] { 0.0, 0.0 }), 1e-6);
        // Both coordinates are rounded to one decimal, so the check tolerates any convergence
        // error below 0.05.
        Assert.Equal((1.0, 2.0), (Math.Round(minimum.Coords[0], 1), Math.Round(minimum.Coords[1], 1)));
    }

    [Fact]
    public void MasterTrimPatternChecksumGuardsTheImage()
    {
        var mtp = new MasterTrimPattern();
        mtp.DeviceType.Set(7);
        byte[] image = mtp.CreateImage(true);
        Assert.Equal(7, new MasterTrimPattern(image).DeviceType.Get());

        // Changing one bit of byte 3 must make the checksum check fail, so the constructor rejects
        // the image with an ArgumentException.
        image[3] ^= 0x10;
        Assert.Throws<ArgumentException>(() => new MasterTrimPattern(image));
    }

    /// <summary>
    /// The byte is the value times 128 in two's complement: 0.25 gives 32 (0x20), -0.5 gives -64
    /// stored as 192 (0xC0), and -1.0 gives -128 stored as 0x80.
    /// </summary>
    [Theory]
    [InlineData(-0.5, new byte[] { 0xC0 })]
    [InlineData(0.25, new byte[] { 0x20 })]
    [InlineData(-1.0, new byte[] { 0x80 })]
    public void SignedFixedPointEncodesTwosComplement(double value, byte[] expected)
    {
        var format = FixedPointNumberFormat.FixedPointNumber8b1;
        Assert.Equal(expected, format.GetRepresentationAsByteArray(value));
        // Decoding the expected byte must give back the exact input, so these values round-trip
        // without loss.
        Assert.Equal(value, format.GetFromBytes(expected));
    }
}
