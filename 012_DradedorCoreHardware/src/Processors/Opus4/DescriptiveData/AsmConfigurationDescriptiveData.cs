/*
 * Holds one processor-program configuration (identity, program number, compression, sensitivity
 * range and default, and the beam-forming, scene and noise-reduction modes) as immutable fields.
 * It also moves that configuration to and from a SerializableDataBag. The public constructor fills
 * every field from arguments and fixes the data type and version to AsmConfiguration and V1. The
 * internal constructor reads the same fields back from a bag after the base classes have checked
 * the bag's type and read the shared header. CreateSerializableDataBag writes them out under the
 * same keys, so the key used for a field must stay the same on both sides.
 */
using System;
using Dradedor.Core.Hardware.Common;
using Dradedor.Core.Hardware.Processors.DescriptiveData;

namespace Dradedor.Core.Hardware.Processors.Opus4.DescriptiveData
{
    public class AsmConfigurationDescriptiveData : BlockRootDescriptiveData
    {
        public readonly Guid Identity;
        public readonly int ProgramNumber;
        public readonly AgcSetting CompressionRatio;
        public readonly int MaximumSensitivity;
        public readonly int MinimumSensitivity;
        public readonly double DefaultSensitivity;
        public readonly BeamFormingMode BeamFormingMode;
        public readonly BeamFormingAdaptiveThresholdLevel BeamFormingAdaptiveThreshold;
        public readonly AutomaticSceneMode AutomaticSceneMode;
        public readonly NoiseReductionMode NoiseReductionMode;
        public readonly TransientReductionMode TransientReductionMode;
        public readonly WindNoiseReductionMode WindNoiseReductionMode;

        public AsmConfigurationDescriptiveData(string softwareProduct, string softwareVersion, DateTime creationTimestamp, DateTime modificationTimestamp,
            string hardwareProduct, string hardwareVersion, string hardwareSerialNumber, Guid identity, int programNumber, AgcSetting compressionRatio,
            int maximumSensitivity, int minimumSensitivity, double defaultSensitivity, BeamFormingMode beamFormingMode, BeamFormingAdaptiveThresholdLevel beamFormingAutoAdaptiveThreshold,
            AutomaticSceneMode automaticSceneMode, NoiseReductionMode noiseReductionMode, TransientReductionMode transientReductionMode, WindNoiseReductionMode windNoiseReductionMode)
            : base(DescriptiveDataType.AsmConfiguration, DescriptiveDataVersion.V1,
                softwareProduct, softwareVersion, creationTimestamp, modificationTimestamp, hardwareProduct, hardwareVersion, hardwareSerialNumber)
        {
            Identity = identity;
            ProgramNumber = programNumber;
            CompressionRatio = compressionRatio;
            MaximumSensitivity = maximumSensitivity;
            MinimumSensitivity = minimumSensitivity;
            DefaultSensitivity = defaultSensitivity;
            BeamFormingMode = beamFormingMode;
            BeamFormingAdaptiveThreshold = beamFormingAutoAdaptiveThreshold;
            AutomaticSceneMode = automaticSceneMode;
            NoiseReductionMode = noiseReductionMode;
            TransientReductionMode = transientReductionMode;
            WindNoiseReductionMode = windNoiseReductionMode;
        }

        /// <summary>
        /// Rebuilds an instance from a deserialized bag. The base constructors run first: they
        /// reject a null bag or one whose TypeId is not AsmConfiguration, then read the block-root
        /// header. Only after that are the fields below copied.
        /// </summary>
        internal AsmConfigurationDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.AsmConfiguration)
        {
            // Only the V1 layout is understood here. A bag with any other version ends in
            // NotSupportedException rather than in a partly filled object.
            if (source.Version == (short)DescriptiveDataVersion.V1)
            {
                source.CopyPrimitive(Keys.Identity, ref Identity);
                source.CopyPrimitive(Keys.ProgramNumber, ref ProgramNumber);
                // Enum fields go through CopyPrimitiveToEnum. This is the read side for the enum
                // values that CreateSerializableDataBag writes with AddPrimitive and no type code.
                source.CopyPrimitiveToEnum(Keys.CompressionRatio, ref CompressionRatio);
                source.CopyPrimitive(Keys.MaximumSensitivity, ref MaximumSensitivity);
                source.CopyPrimitive(Keys.MinimumSensitivity, ref MinimumSensitivity);
                source.CopyPrimitive(Keys.DefaultSensitivity, ref DefaultSensitivity);
                source.CopyPrimitiveToEnum(Keys.BeamFormingMode, ref BeamFormingMode);
                source.CopyPrimitiveToEnum(Keys.BeamFormingAdaptiveThreshold, ref BeamFormingAdaptiveThreshold);
                source.CopyPrimitiveToEnum(Keys.AutomaticSceneMode, ref AutomaticSceneMode);
                source.CopyPrimitiveToEnum(Keys.NoiseReductionMode, ref NoiseReductionMode);
                source.CopyPrimitiveToEnum(Keys.TransientReductionMode, ref TransientReductionMode);
                source.CopyPrimitiveToEnum(Keys.WindNoiseReductionMode, ref WindNoiseReductionMode);
            }
            else
            {
                throw new NotSupportedException($"Descriptive data version not supported.");
            }
        }

        /// <summary>
        /// Serialize calls this override. It starts from the block-root bag, which already holds
        /// the type, internal id, version and header keys, and then appends this class's fields.
        /// Every key written here is read back under the same key in the bag constructor.
        /// </summary>
        internal override SerializableDataBag CreateSerializableDataBag()
        {
            var bag = base.CreateSerializableDataBag();
            bag.AddPrimitive(Keys.Identity, Identity);
            // The int fields are added with an explicit TypeCode.Int32. DefaultSensitivity is
            // added with TypeCode.Single, even though it is held as a double.
            bag.AddPrimitive(Keys.ProgramNumber, ProgramNumber, TypeCode.Int32);
            bag.AddPrimitive(Keys.CompressionRatio, CompressionRatio);
            bag.AddPrimitive(Keys.MaximumSensitivity, MaximumSensitivity, TypeCode.Int32);
            bag.AddPrimitive(Keys.MinimumSensitivity, MinimumSensitivity, TypeCode.Int32);
            bag.AddPrimitive(Keys.DefaultSensitivity, DefaultSensitivity, TypeCode.Single);
            bag.AddPrimitive(Keys.BeamFormingMode, BeamFormingMode);
            bag.AddPrimitive(Keys.BeamFormingAdaptiveThreshold, BeamFormingAdaptiveThreshold);
            bag.AddPrimitive(Keys.AutomaticSceneMode, AutomaticSceneMode);
            bag.AddPrimitive(Keys.NoiseReductionMode, NoiseReductionMode);
            bag.AddPrimitive(Keys.TransientReductionMode, TransientReductionMode);
            bag.AddPrimitive(Keys.WindNoiseReductionMode, WindNoiseReductionMode);

            return bag;
        }

        /// <summary>
        /// These key numbers are the on-disk identity of each field. They run from 0 to 11 and stay
        /// clear of the block-root keys, which start at 10001. Changing or reusing a number would
        /// make older serialized data read into the wrong field.
        /// </summary>
        private static class Keys
        {
            public const ushort Identity = 0;
            public const ushort ProgramNumber = 1;
            public const ushort CompressionRatio = 2;
            public const ushort MaximumSensitivity = 3;
            public const ushort MinimumSensitivity = 4;
            public const ushort DefaultSensitivity = 5;
            public const ushort BeamFormingMode = 6;
            public const ushort BeamFormingAdaptiveThreshold = 7;
            public const ushort AutomaticSceneMode = 8;
            public const ushort NoiseReductionMode = 9;
            public const ushort TransientReductionMode = 10;
            public const ushort WindNoiseReductionMode = 11;
        }
    }
}
