/*
 * Generates 26-byte microphone-level frames: four 6-byte fixed-point levels followed by a CRC16
 * over the first 24 bytes. The first and fourth levels are always zero. The two rear levels walk
 * up and down in steps of 4E-11 around a random start value, one step per call to Next.
 */
using System;
using Dradedor.Core.Utility.Common.Contracts.Hash;
using Dradedor.Core.Utility.Common.FixedPointArithmetic;

namespace Dradedor.Core.Hardware.Simulation.Processors.Asp2
{
    internal class MicrophoneLevelsGenerator
    {
        private readonly Random random = new Random();
        private readonly double initialValue;
        private readonly int microphonesOffsetSign;
        private int actualStep = 0;
        private int numberOfSteps;
        private bool stepPositive = true;

        private const double minInitialValue = 50E-11;
        private const double maxInitialValue = 150E-11;
        private const double step = 4E-11;
        private const int minNumberSteps = 3;
        private const int maxNumberSteps = 15;

        private const ushort crcPolynomial = 0x1021;
        private const ushort crcInitialValue = 0xFFFF;

        public MicrophoneLevelsGenerator()
        {
            this.initialValue = RandomNumberBetween(minInitialValue, maxInitialValue);
            // Next(2) returns 0 or 1, giving a sign of +1 or -1 that offsets the second rear level
            // by one step from the first.
            this.microphonesOffsetSign = 1 - (2 * random.Next(2));
            // The upper bound is exclusive, so the walk reaches 3 to 14 steps each way.
            this.numberOfSteps = random.Next(minNumberSteps, maxNumberSteps);
        }

        public byte[] Next()
        {
            var signedFixedPointNumberFormat = new SignedFixedPointNumberFormat(48, 1);

            // Least significant byte first, as the processor's MicrophoneLevels reads the words.
            var frontMicLevel = signedFixedPointNumberFormat.GetRepresentationAsByteArray(0, false);

            // Clamped at zero: with a start value of 50E-11 and actualStep at -14, the raw value
            // is -6E-11, so 0 is sent.
            var rearMicLevel1 = Math.Max(initialValue + (actualStep * step), 0);
            var level1 = signedFixedPointNumberFormat.GetRepresentationAsByteArray(rearMicLevel1, false);

            var rearMicLevel2 = Math.Max(initialValue + (step * microphonesOffsetSign) + (actualStep * step), 0);
            var level2 = signedFixedPointNumberFormat.GetRepresentationAsByteArray(rearMicLevel2, false);

            var frontMicLevel2 = signedFixedPointNumberFormat.GetRepresentationAsByteArray(0, false);

            var rawResponse = new byte[26];

            Array.Copy(frontMicLevel, 0, rawResponse, 0, 6);
            Array.Copy(level1, 0, rawResponse, 6, 6);
            Array.Copy(level2, 0, rawResponse, 12, 6);
            Array.Copy(frontMicLevel2, 0, rawResponse, 18, 6);

            var crc = HashFactory.CRC16(crcPolynomial, crcInitialValue, true, true);
            var checksum = crc.Compute(rawResponse, 0, 24);

            // The checksum bytes are stored in reverse order, with checksum[1] at byte 24.
            rawResponse[24] = checksum[1];
            rawResponse[25] = checksum[0];

            CalculateNextStep();

            return rawResponse;
        }

        private double RandomNumberBetween(double minValue, double maxValue)
        {
            var next = random.NextDouble();

            return minValue + (next * (maxValue - minValue));
        }

        private void CalculateNextStep()
        {
            // With numberOfSteps 3, actualStep runs 0, 1, 2, 3, 2, 1, 0, -1, -2, -3, -2, -1, 0. A
            // new amplitude is drawn each time it returns to 0 while rising.
            actualStep = stepPositive ? actualStep + 1 : actualStep - 1;

            if (actualStep == 0 && stepPositive)
                numberOfSteps = (int)RandomNumberBetween(minNumberSteps, maxNumberSteps);
            else if (Math.Abs(actualStep) == numberOfSteps)
                stepPositive = !stepPositive;
        }
    }
}
