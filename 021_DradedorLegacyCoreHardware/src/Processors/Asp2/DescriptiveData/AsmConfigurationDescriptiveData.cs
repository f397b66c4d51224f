/*
 * Holds an ASM configuration record: compression ratio, default sensitivity, automatic scene mode
 * and five optional processing modes, each paired with a descriptive-data version tag. One
 * constructor builds the record from plain values, the other reads it from a SerializableDataBag,
 * and CreateSerializableDataBag writes it back under the ids in Keys after the base class has
 * added its shared header fields. Reading copes with two bag layouts: V1 bags hold the compression
 * ratio as a byte and keep the manual modes only when automatic scene mode is Off, while later
 * bags read each mode as optional. The record reports V2 as its own version.
 */
using System;
using System.Runtime.CompilerServices;
using Dradedor.Legacy.Core.CommonTypes;
using Dradedor.Legacy.Core.Hardware.Processors.DescriptiveData;
using static Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData.DataItemExtensions;

namespace Dradedor.Legacy.Core.Hardware.Processors.Asp2.DescriptiveData
{
    public class AsmConfigurationDescriptiveData : BlockRootDescriptiveData
    {
        /// <summary>
        /// Held as a double tagged V2 on every construction path, because a V1 byte value is
        /// converted on load.
        /// </summary>
        private readonly DataItem<double> compressionRatioDataItem;
        /// <summary>
        /// Stored as a float although the constructor parameter and the DefaultSensitivity property
        /// are doubles, so values pass through single precision.
        /// </summary>
        private readonly DataItem<float> defaultSensitivityDataItem;
        /// <summary>
        /// Has no initializer because both constructors assign it on every path.
        /// </summary>
        private readonly DataItem<AutomaticSceneMode> automaticSceneModeDataItem;
        /// <summary>
        /// These initializers (null, V2) are what remain when a V1 bag has automatic scene mode
        /// other than Off, since that branch assigns none of the optional mode fields.
        /// </summary>
        private readonly DataItem<BeamFormingMode?> beamFormingModeDataItem = (null,DescriptiveDataVersion.V2);
        private readonly DataItem<BeamFormingAdaptiveThresholdLevel?> beamFormingAdaptiveThresholdDataItem = (null,DescriptiveDataVersion.V2);
        private readonly DataItem<NoiseReductionMode?> noiseReductionModeDataItem = (null,DescriptiveDataVersion.V2);
        private readonly DataItem<TransientReductionMode?> transientReductionModeDataItem = (null,DescriptiveDataVersion.V2);
        private readonly DataItem<WindNoiseReductionMode?> windNoiseReductionModeDataItem = (null,DescriptiveDataVersion.V2);

        /// <summary>
        /// Builds a record from plain values; the nullable modes get their version tags from
        /// DetermineVersion, while the fixed items use constant tags.
        /// </summary>
        public AsmConfigurationDescriptiveData(string softwareProduct,
                                               string softwareVersion,
                                               DateTime creationTimestamp,
                                               DateTime modificationTimestamp,
                                               string hardwareProduct,
                                               string hardwareVersion,
                                               string hardwareSerialNumber,
                                               double compressionRatio,
                                               double defaultSensitivity,
                                               AutomaticSceneMode automaticSceneMode,
                                               BeamFormingMode? beamFormingMode,
                                               BeamFormingAdaptiveThresholdLevel? beamFormingAdaptiveThreshold,
                                               NoiseReductionMode? noiseReductionMode,
                                               TransientReductionMode? transientReductionMode,
                                               WindNoiseReductionMode? windNoiseReductionMode)
            : base(DescriptiveDataType.AsmConfiguration,
                   softwareProduct,
                   softwareVersion,
                   creationTimestamp,
                   modificationTimestamp,
                   hardwareProduct,
                   hardwareVersion,
                   hardwareSerialNumber)
        {
            this.compressionRatioDataItem = (compressionRatio, DescriptiveDataVersion.V2);
            // Narrowed to float here; the tag stays V1 even though the record itself reports V2.
            this.defaultSensitivityDataItem = (Convert.ToSingle(defaultSensitivity), DescriptiveDataVersion.V1);
            this.beamFormingModeDataItem = (beamFormingMode, this.DetermineVersion(beamFormingMode));
            this.beamFormingAdaptiveThresholdDataItem = (beamFormingAdaptiveThreshold, this.DetermineVersion(beamFormingAdaptiveThreshold));
            this.automaticSceneModeDataItem = (automaticSceneMode, DescriptiveDataVersion.V1);
            this.noiseReductionModeDataItem = (noiseReductionMode, this.DetermineVersion(noiseReductionMode));
            this.transientReductionModeDataItem = (transientReductionMode, this.DetermineVersion(transientReductionMode));
            this.windNoiseReductionModeDataItem = (windNoiseReductionMode, this.DetermineVersion(windNoiseReductionMode));
        }

        /// <summary>
        /// Reads a record back; the base constructor takes the header fields and is given the
        /// expected descriptive data type.
        /// </summary>
        public AsmConfigurationDescriptiveData(SerializableDataBag source)
            : base(source, DescriptiveDataType.AsmConfiguration)
        {
            var compressionRatioItem = source.GetPrimitive(Keys.CompressionRatio);
            // A V1 item must carry a byte and a V2 item a double; the version and the runtime type
            // of the value together pick the branch.
            if (compressionRatioItem.Version == (byte)DescriptiveDataVersion.V1 && compressionRatioItem.Value is byte compressionRatio)
            {
                // The byte form is turned into the V2 double form here, so the in-memory item is
                // always tagged V2 regardless of what the bag held.
                this.compressionRatioDataItem = (Asp2DescriptiveData.ConvertCompressionRatioFromV1ToV2(compressionRatio), DescriptiveDataVersion.V2);
            }
            else if (compressionRatioItem.Version == (byte)DescriptiveDataVersion.V2 && compressionRatioItem.Value is double compressionRatiov2)
            {
                // The cast of the stored version always yields V2 here, because the branch
                // condition requires it.
                this.compressionRatioDataItem = (compressionRatiov2, (DescriptiveDataVersion)compressionRatioItem.Version);
            }
            else
            {
                // Any other pairing ends here, for example a V1 item holding a double or a V2 item
                // holding a byte.
                throw new ArgumentException($"Unexpected type '{compressionRatioItem.Value.GetType()}' for key {Keys.CompressionRatio} in {nameof(AsmConfigurationDescriptiveData)}, version {compressionRatioItem.Version}.");
            }
            // The stored version is kept as-is rather than normalised, so a bag's own tag for this
            // item round-trips unchanged.
            var (value1, version3) = source.GetPrimitive<float>(Keys.DefaultSensitivity);
            this.defaultSensitivityDataItem = (value1, (DescriptiveDataVersion)version3);
            this.automaticSceneModeDataItem = source.GetEnumItem<AutomaticSceneMode>(Keys.AutomaticSceneMode);
            // This tests the bag's overall version, not the per-item versions read above.
            if (source.Version == (byte)DescriptiveDataVersion.V1)
            {
                // In V1 the manual modes are present only with scene mode Off; otherwise the
                // optional fields keep their null, V2 initializers.
                if (this.automaticSceneModeDataItem.Value == AutomaticSceneMode.Off)
                {
                    // V1 stores each mode as a raw byte, converted to the enum with ToEnum while
                    // the item's own version tag is kept.
                    var (beamFormingMode, version4) = source.GetPrimitive<byte>(Keys.BeamFormingMode);
                    var beamFormingModeEnum = beamFormingMode.ToEnum<BeamFormingMode>();
                    this.beamFormingModeDataItem = (beamFormingModeEnum, (DescriptiveDataVersion)version4);
                    // The threshold key is read only for Adaptive beam forming; for any other mode
                    // it is not looked up at all.
                    if (beamFormingModeEnum == CommonTypes.BeamFormingMode.Adaptive)
                    {
                        var (beamFormingAdaptiveThreshold, version5) = source.GetPrimitive<byte>(Keys.BeamFormingAdaptiveThreshold);
                        this.beamFormingAdaptiveThresholdDataItem = (beamFormingAdaptiveThreshold.ToEnum<BeamFormingAdaptiveThresholdLevel>(), (DescriptiveDataVersion)version5);
                    }
                    else
                    {
                        // Cleared explicitly so the threshold is null, tagged V2, whenever beam
                        // forming is not Adaptive.
                        this.beamFormingAdaptiveThresholdDataItem = (null, DescriptiveDataVersion.V2);
                    }

                    var (noiseReductionMode, version6) = source.GetPrimitive<byte>(Keys.NoiseReductionMode);
                    this.noiseReductionModeDataItem = (noiseReductionMode.ToEnum<NoiseReductionMode>(), (DescriptiveDataVersion)version6);
                    var (transientReductionMode, version7) = source.GetPrimitive<byte>(Keys.TransientReductionMode);
                    this.transientReductionModeDataItem = (transientReductionMode.ToEnum<TransientReductionMode>(), (DescriptiveDataVersion)version7);
                    var (windNoiseReductionMode, version8) = source.GetPrimitive<byte>(Keys.WindNoiseReductionMode);
                    this.windNoiseReductionModeDataItem = (windNoiseReductionMode.ToEnum<WindNoiseReductionMode>(), (DescriptiveDataVersion)version8);
                }
            }
            else
            {
                // In later layouts every mode is read through GetOptionalEnumItem regardless of
                // the scene mode, so each can be present or absent independently.
                this.beamFormingModeDataItem = this.GetOptionalEnumItem<BeamFormingMode>(source, Keys.BeamFormingMode);
                this.beamFormingAdaptiveThresholdDataItem = this.GetOptionalEnumItem<BeamFormingAdaptiveThresholdLevel>(source, Keys.BeamFormingAdaptiveThreshold);
                this.noiseReductionModeDataItem = this.GetOptionalEnumItem<NoiseReductionMode>(source, Keys.NoiseReductionMode);
                this.transientReductionModeDataItem = this.GetOptionalEnumItem<TransientReductionMode>(source, Keys.TransientReductionMode);
                this.windNoiseReductionModeDataItem = this.GetOptionalEnumItem<WindNoiseReductionMode>(source, Keys.WindNoiseReductionMode);
            }
        }

        /// <summary>
        /// The properties expose only the values; the version tags stay internal and are used only
        /// when writing the bag.
        /// </summary>
        public double CompressionRatio
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.compressionRatioDataItem.Value;
        }

        /// <summary>
        /// Widens the stored float back to double, so a value passed in may not read back
        /// bit-for-bit.
        /// </summary>
        public double DefaultSensitivity
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.defaultSensitivityDataItem.Value;
        }

        public BeamFormingMode? BeamFormingMode
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.beamFormingModeDataItem.Value;
        }

        public BeamFormingAdaptiveThresholdLevel? BeamFormingAdaptiveThreshold
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.beamFormingAdaptiveThresholdDataItem.Value;
        }

        public AutomaticSceneMode AutomaticSceneMode
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.automaticSceneModeDataItem.Value;
        }

        public NoiseReductionMode? NoiseReductionMode
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.noiseReductionModeDataItem.Value;
        }

        public TransientReductionMode? TransientReductionMode
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.transientReductionModeDataItem.Value;
        }

        public WindNoiseReductionMode? WindNoiseReductionMode
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => this.windNoiseReductionModeDataItem.Value;
        }

        /// <summary>
        /// Fixed at V2 whatever version the source bag had, so a record loaded from a V1 bag
        /// reports the later layout.
        /// </summary>
        protected override DescriptiveDataVersion Version
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => DescriptiveDataVersion.V2;
        }

        /// <summary>
        /// The base bag comes first so the header fields are in place; each item is then added with
        /// the version tag it carries, including the nullable mode items.
        /// </summary>
        public override SerializableDataBag CreateSerializableDataBag()
        {
            var bag = base.CreateSerializableDataBag();
            bag.AddItem(Keys.CompressionRatio, this.compressionRatioDataItem);
            bag.AddItem(Keys.DefaultSensitivity, this.defaultSensitivityDataItem);
            bag.AddEnumItem(Keys.BeamFormingMode, this.beamFormingModeDataItem);
            bag.AddEnumItem(Keys.BeamFormingAdaptiveThreshold, this.beamFormingAdaptiveThresholdDataItem);
            bag.AddEnumItem(Keys.AutomaticSceneMode, this.automaticSceneModeDataItem);
            bag.AddEnumItem(Keys.NoiseReductionMode, this.noiseReductionModeDataItem);
            bag.AddEnumItem(Keys.TransientReductionMode, this.transientReductionModeDataItem);
            bag.AddEnumItem(Keys.WindNoiseReductionMode, this.windNoiseReductionModeDataItem);
            return bag;
        }

        /// <summary>
        /// Numeric ids shared by the reading constructor and CreateSerializableDataBag; changing
        /// one would make existing bags unreadable under that key.
        /// </summary>
        private static class Keys
        {
            public const ushort CompressionRatio  = 0x02;
            public const ushort DefaultSensitivity = 0x05;

            //Automatic Scene Mode: Off
            public const ushort BeamFormingMode = 0x06;
            public const ushort BeamFormingAdaptiveThreshold = 0x07;
            //Automatic Scene Mode: On
            public const ushort AutomaticSceneMode = 0x08;

            /// <summary>
            /// In V1 bags these three keys are read only when automatic scene mode is Off.
            /// </summary>
            public const ushort NoiseReductionMode = 0x09;
            public const ushort TransientReductionMode = 0x0A;
            public const ushort WindNoiseReductionMode = 0x0B;
        }
    }
}
