using System;
using Dradedor.SignalProcessing.Asp2.FixedPointArithmetic;
using Dradedor.SignalProcessing.Asp2.Metadata;
using Dradedor.SignalProcessing.Asp2.ParameterSets;
using Xunit;

namespace Asp2.Tests
{
    public class BankImageTests
    {
        [Fact]
        public void SystemBankImageReadsBack()
        {
            // Five volumes are stored and VolumeBank4 reads back 5, so the banks count from zero.
            // Only ThresholdUpEnabled is switched off, so the other flags keep their defaults.
            var md = new SystemBankMetadata { ProcessorId = 0x123456, ProgramNumber = 3, Volumes = new[] { 1, 2, 3, 4, 5 }, ThresholdUpEnabled = false };
            var image = new SystemBankParameterSet(md).CreateImage();
            var back = new SystemBankParameterSet(image);
            Assert.Equal(0x123456, back.ProcessorId.Get());
            Assert.Equal(3, back.ProgramNumber.Get());
            Assert.Equal(5, back.VolumeBank4.Get());
            Assert.True(back.SwitchToProgram1.Get());
            // Building an image again from the parsed set must give the same bytes.
            Assert.Equal(image, back.CreateImage());
            var read = new SystemBankMetadata(back);
            Assert.False(read.ThresholdUpEnabled);
            Assert.True(read.ThresholdDownEnabled);
        }

        [Fact]
        public void CorruptedImageFailsChecksum()
        {
            var image = new SystemBankParameterSet(new SystemBankMetadata()).CreateImage();
            // Flipping a single bit of one byte must be enough to make the constructor refuse the
            // image.
            image[3] ^= 0x01;
            Assert.Throws<ArgumentException>(() => new SystemBankParameterSet(image));
        }

        [Fact]
        public void ProgramBankImageIsBuiltFromMetadata()
        {
            var image = new ProgramBankParameterSet(new ProgramBankMetadata()).CreateImage();
            Assert.NotEmpty(image);
            Assert.Contains(image, b => b != 0);
        }

        /// <summary>
        /// The step is 1/128. For 0.99, 126.72 truncates to 126, which reads back as 0.984375. An
        /// input of 5.0 saturates at 127, which is 0.9921875. An input of -0.5 becomes -64, stored
        /// as 256 - 64 = 192.
        /// </summary>
        [Theory]
        [InlineData(-0.5, 192UL, -0.5)]
        [InlineData(0.99, 126UL, 0.984375)]
        [InlineData(5.0, 127UL, 0.9921875)]
        public void SignedFormatTruncatesAndSaturates(double value, ulong bits, double back)
        {
            var format = new SignedFixedPointNumberFormat(8, 1);
            Assert.Equal(bits, format.GetAsUnsignedInteger(value));
            Assert.Equal(back, format.GetFromUnsignedInteger(bits));
        }
    }
}
