using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.Contracts.Hash;
using Dradedor.Core.Utility.Common.Contracts.Signing;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;
using Xunit;

public class UtilityCommonTests
{
    private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

    // Standard check values: CRC-8/SMBUS 0xF4, CRC-16/XMODEM 0x31C3.
    [Fact]
    public void CrcOverCheckStringGivesStandardValues()
    {
        Assert.Equal(new byte[] { 0xF4 }, HashFactory.CRC8(0x07, 0x00, true).Compute(Check));
        // Polynomial 0x1021 with initial value 0 gives 0x31C3, written high byte first.
        var crc16 = HashFactory.CRC16(0x1021, 0x0000, false, true);
        Assert.Equal(new byte[] { 0x31, 0xC3 }, crc16.Compute(Check));
        // Verify takes the data with its CRC appended. Changing the last byte by one must fail.
        Assert.True(crc16.Verify(Check.Concat(new byte[] { 0x31, 0xC3 }).ToArray()));
        Assert.False(crc16.Verify(Check.Concat(new byte[] { 0x31, 0xC4 }).ToArray()));
    }

    [Fact]
    public void EcdsaSignatureVerifiesAndChangedMessageFails()
    {
        using var ecdsa = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var p = ecdsa.ExportParameters(true);
        var digest = SHA256.HashData(Check);

        // The signer takes the private scalar D, and the verifier takes the raw public key as X
        // followed by Y.
        var signed = SigningFactory.CreateEcdsaSigner(p.D).AppendSignature(digest);
        var verifier = SigningFactory.CreateEcdsaVerifier(p.Q.X.Concat(p.Q.Y).ToArray());

        Assert.Equal(digest, verifier.VerifyAndRemoveSignature(signed));
        // The signature follows the digest in the r||s form that ECDsa.VerifyHash reads by
        // default.
        Assert.True(ecdsa.VerifyHash(digest, signed.Skip(digest.Length).ToArray()));
        signed[0] ^= 1;
        Assert.Throws<ArgumentException>(() => verifier.VerifyAndRemoveSignature(signed));
    }

    /// <summary>
    /// Steps are 1/512. -0.3 becomes -154/512 = -0.30078125, and 5.0 saturates at 511/512 =
    /// 0.998046875.
    /// </summary>
    [Theory]
    [InlineData(-0.3, false, -0.30078125)]
    [InlineData(5.0, false, 0.998046875)]
    [InlineData(0.5, true, 0.5)]
    public void FixedPointFormatRoundTripsThroughBytes(double input, bool lsbFirst, double expected)
    {
        var format = new SignedFixedPointNumberFormat(10, 1);
        var bytes = format.GetRepresentationAsByteArray(input, !lsbFirst);
        Assert.Equal(expected, format.GetFromBytes(bytes, !lsbFirst));
    }

    [Fact]
    public void FixedPointFormatWritesBinaryText()
    {
        Assert.Equal("11111111", FixedPointNumberFormat.FixedPointNumber8b8.GetRepresentationAsString(-1));
        Assert.Equal("0110000000000000", new UnsignedFixedPointNumberFormat(10, 2).GetRepresentationAsString(1.5));
    }

    /// <summary>
    /// Bit 7 is the top bit. 101 placed at bits 7..5 of byte 0 gives 0xA0, and at bits 3..1 of byte
    /// 1 gives 0x0A.
    /// </summary>
    [Theory]
    [InlineData(0, 7, 0xA0, 0x00)]
    [InlineData(1, 3, 0x00, 0x0A)]
    public void InsertValuePlacesBitsFromStartBitDownwards(int startByte, int startBit, byte first, byte second)
    {
        var bytes = new byte[2];
        bytes.InsertValue(startByte, startBit, 0b101, 3, 3);
        Assert.Equal(new[] { first, second }, bytes);
    }

    [Fact]
    public void OptionalOfNullIsEmptyAndEqualsByValue()
    {
        // Converting null gives the empty Optional, not one that holds null.
        Optional<string> empty = (string)null;
        Assert.False(empty.HasValue);
        Assert.Throws<InvalidOperationException>(() => empty.Value);
        Assert.True(empty == Optional<string>.Empty);
        Assert.True(new Optional<string>("a") == "a");
        Assert.True(new Optional<string>("a") != empty);
    }

    /// <summary>
    /// Relative 1e-6 of 1000 allows 0.001, so a difference of 0.0005 passes, while absolute 1e-6
    /// does not. Near 0 the relative bound shrinks to nothing, so only the absolute part accepts
    /// 1e-9.
    /// </summary>
    [Theory]
    [InlineData(FloatComparer.ComparisonMethod.Relative, 1e-6, 1000.0, 1000.0005, true)]
    [InlineData(FloatComparer.ComparisonMethod.Absolute, 1e-6, 1000.0, 1000.0005, false)]
    [InlineData(FloatComparer.ComparisonMethod.Relative, 1e-6, 0.0, 1e-9, false)]
    [InlineData(FloatComparer.ComparisonMethod.AbsoluteOrRelative, 1e-6, 0.0, 1e-9, true)]
    public void FloatComparerEqualFollowsMethod(FloatComparer.ComparisonMethod method, double tolerance, double x, double y, bool equal)
    {
        Assert.Equal(equal, new FloatComparer(tolerance, method).Equal(x, y));
    }
}
