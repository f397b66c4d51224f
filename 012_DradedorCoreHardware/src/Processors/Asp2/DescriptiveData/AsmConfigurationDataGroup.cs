/*
 * Stores an ASM configuration as a signed, versioned descriptive data group and converts it back.
 * The public constructor takes values from an AsmConfiguration, while CreateFromImage parses a
 * byte image with DataBagImageParser and hands the resulting DataBag to the private constructor,
 * which upgrades older layouts to the current one. Each value is held as a DataItem paired with
 * the data version it belongs to. CreateDataBag writes them back under the key numbers in Keys,
 * and the other public methods rebuild an AsmConfiguration or derive data-logging flags from the
 * same fields.
 */
using System;

using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Contracts.Processors.Asp2.DataLogging;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal class AsmConfigurationDataGroup : RootDataGroup
    {
        /// <summary>
        /// Builds the group from a live configuration, passing creator, times and key store to
        /// RootDataGroup; the manual processing settings are captured only when automatic scene
        /// mode is Off.
        /// </summary>
        public AsmConfigurationDataGroup(
            AsmConfiguration asmConfiguration,
            ProductInformation creator,
            DateTime creationTime,
            DateTime lastModificationTime,
            IAsymmetricKeyStore verificationKeyStore)
            : base(DataGroupType.AsmConfiguration, creator, creationTime, lastModificationTime, verificationKeyStore)
        {
            this.compressionRatio = (asmConfiguration.CompressionRatio, DescriptiveDataVersion.V2);
            // Sensitivity is stored scaled by 100 as a float; CreateAsmConfiguration multiplies by
            // 0.01 to undo it, so 0.75 is stored as 75 and read back as about 0.75.
            this.defaultSensitivity = (Convert.ToSingle(asmConfiguration.DefaultSensitivity * 100), DescriptiveDataVersion.V1);
            this.automaticSceneMode = (asmConfiguration.AutomaticSceneMode.ToByte(), DescriptiveDataVersion.V1);

            // With automatic scene mode on, the beam forming and reduction fields stay null; with
            // it Off, the ! operators require the configuration to supply BeamForming and all
            // three reduction modes.
            if (asmConfiguration.AutomaticSceneMode == AutomaticSceneMode.Off)
            {
                this.beamFormingMode = (asmConfiguration.BeamForming!.Value.Mode.ToByte(), DescriptiveDataVersion.V1);

                // The adaptive threshold is kept only for adaptive beam forming; any other mode
                // leaves it null.
                if (asmConfiguration.BeamForming.Value.Mode == BeamFormingMode.Adaptive)
                {
                    this.beamFormingAdaptiveThreshold =
                        (asmConfiguration.BeamForming.Value.AdaptiveThresholdLevel.ToByte(), DescriptiveDataVersion.V1);
                }

                this.noiseReductionMode = (asmConfiguration.NoiseReductionMode!.Value.ToByte(), DescriptiveDataVersion.V1);
                this.transientReductionMode = (asmConfiguration.TransientReductionMode!.Value.ToByte(), DescriptiveDataVersion.V1);
                this.windNoiseReductionMode = (asmConfiguration.WindNoiseReductionMode!.Value.ToByte(), DescriptiveDataVersion.V1);
            }
        }

        /// <summary>
        /// Rebuilds the group from a parsed DataBag; the base class reads the common header values
        /// from the same source.
        /// </summary>
        private AsmConfigurationDataGroup(
            DataBag source,
            IAsymmetricKeyStore verificationKeyStore)
            : base(source, DataGroupType.AsmConfiguration, verificationKeyStore)
        {
            Primitive compressionRatio = source.GetPrimitive(Keys.CompressionRatio);

            // Version 1 images hold the ratio as a byte, which ConvertToCompressionRatioV2 turns
            // into a double; either way the field ends up tagged V2, so a re-written group always
            // uses the double form.
            if ((compressionRatio.Version == (byte) DescriptiveDataVersion.V1) && compressionRatio.Value is byte byteCompressionRatio)
            {
                this.compressionRatio = (byteCompressionRatio.ConvertToCompressionRatioV2(), DescriptiveDataVersion.V2);
            }
            else if ((compressionRatio.Version == (byte) DescriptiveDataVersion.V2) && compressionRatio.Value is double doubleCompressionRatio)
            {
                this.compressionRatio = (doubleCompressionRatio, DescriptiveDataVersion.V2);
            }
            else
            {
                // Any other version and type pairing, such as a V2 tag on a byte value, is
                // rejected instead of being guessed at.
                throw new ArgumentException(
                    $"Unexpected type '{compressionRatio.Value.GetType()}' for key {Keys.CompressionRatio} in {nameof(AsmConfigurationDataGroup)}, version {compressionRatio.Version}.");
            }

            this.defaultSensitivity = source.GetPrimitive<float>(Keys.DefaultSensitivity);
            this.automaticSceneMode = source.GetPrimitive<byte>(Keys.AutomaticSceneMode);

            // Version 1 groups follow the same rule as the public constructor: manual settings are
            // read as required values, and only when scene mode is Off.
            if (source.Version == (byte) DescriptiveDataVersion.V1)
            {
                if (this.automaticSceneMode.Value == (byte) AutomaticSceneMode.Off)
                {
                    this.beamFormingMode = source.GetPrimitive<byte>(Keys.BeamFormingMode);

                    // A V1 group stores the threshold only in adaptive mode, so it is requested
                    // only then.
                    if (this.beamFormingMode.GetValue() == (byte) BeamFormingMode.Adaptive)
                    {
                        this.beamFormingAdaptiveThreshold = source.GetPrimitive<byte>(Keys.BeamFormingAdaptiveThreshold);
                    }

                    this.noiseReductionMode = source.GetPrimitive<byte>(Keys.NoiseReductionMode);
                    this.transientReductionMode = source.GetPrimitive<byte>(Keys.TransientReductionMode);
                    this.windNoiseReductionMode = source.GetPrimitive<byte>(Keys.WindNoiseReductionMode);
                }
            }
            else
            {
                // Any version other than V1 reads each manual setting through GetOptionalPrimitive
                // regardless of scene mode, so which ones are present depends on the image.
                this.beamFormingMode = source.GetOptionalPrimitive<byte>(Keys.BeamFormingMode);
                this.beamFormingAdaptiveThreshold = source.GetOptionalPrimitive<byte>(Keys.BeamFormingAdaptiveThreshold);
                this.noiseReductionMode = source.GetOptionalPrimitive<byte>(Keys.NoiseReductionMode);
                this.transientReductionMode = source.GetOptionalPrimitive<byte>(Keys.TransientReductionMode);
                this.windNoiseReductionMode = source.GetOptionalPrimitive<byte>(Keys.WindNoiseReductionMode);
            }
        }

        /// <summary>
        /// The same key store is used both to parse the image and by the base class for
        /// verification.
        /// </summary>
        public static AsmConfigurationDataGroup CreateFromImage(byte[] image, IAsymmetricKeyStore verificationKeyStore)
        {
            return new AsmConfigurationDataGroup(new DataBagImageParser(verificationKeyStore).Parse(image), verificationKeyStore);
        }

        /// <summary>
        /// Create an <see cref="AsmConfiguration"/> using <paramref name="hardware"/> as <see cref="AsmConfiguration.Hardware"/>.
        /// </summary>
        /// <param name="hardware">The <see cref="HardwareDescription"/> that will be used as <see cref="AsmConfiguration.Hardware"/> of the returned <see cref="AsmConfiguration"/>.</param>
        /// <returns>The <see cref="AsmConfiguration"/> object.</returns>
        public AsmConfiguration CreateAsmConfiguration(HardwareDescription hardware)
        {
            // Beam forming is rebuilt only if a mode was stored; a missing threshold is passed on
            // as null.
            BeamForming? beamForming = null;

            if (this.beamFormingMode != null)
            {
                BeamFormingMode beamFormingMode = this.beamFormingMode.GetValue().ToEnum<BeamFormingMode>();
                BeamFormingAdaptiveThresholdLevel? beamFormingAdaptiveThreshold = this.beamFormingAdaptiveThreshold?.Value.ToEnum<BeamFormingAdaptiveThresholdLevel>();

                beamForming = new BeamForming(beamFormingMode, beamFormingAdaptiveThreshold);
            }

            return new AsmConfiguration(
                hardware,
                this.compressionRatio.Value,
                this.defaultSensitivity.Value * 0.01,
                this.automaticSceneMode.Value.ToEnum<AutomaticSceneMode>(),
                beamForming,
                this.noiseReductionMode?.Value.ToEnum<NoiseReductionMode>(),
                this.transientReductionMode?.Value.ToEnum<TransientReductionMode>(),
                this.windNoiseReductionMode?.Value.ToEnum<WindNoiseReductionMode>());
        }

        public ProgramDescription CreateProgramDescriptionForDataLogging(string programName, Guid fittingMapId)
        {
            // A compression ratio equal to 1 within this comparer counts as compression switched
            // off.
            FloatComparer floatComparer = new FloatComparer(1e-6);

            bool isCompressionRatioEnabled = floatComparer.NotEqual(this.compressionRatio.Value, 1);
            var automaticSceneMode = this.automaticSceneMode.Value.ToEnum<AutomaticSceneMode>();

            // Wind noise reduction counts as disabled only when scene mode is Off and a wind mode
            // is stored as Off; an automatic scene mode or a missing wind entry both count as
            // enabled.
            bool isWindNoiseReductionEnabled =
                (automaticSceneMode != AutomaticSceneMode.Off) ||
                (this.windNoiseReductionMode is not { } windNoiseReductionModeItem) ||
                (windNoiseReductionModeItem.Value.ToEnum<WindNoiseReductionMode>() != WindNoiseReductionMode.Off);

            // Adaptive beam forming counts as enabled through an Adaptive scene mode or a stored
            // Adaptive beam mode, so scene mode Off with beam mode Adaptive still yields true.
            bool isBeamFormingAdaptiveEnabled =
                (automaticSceneMode == AutomaticSceneMode.Adaptive) ||
                ((this.beamFormingMode is { } beamFormingModeItem) &&
                 (beamFormingModeItem.Value.ToEnum<BeamFormingMode>() == BeamFormingMode.Adaptive));

            return new ProgramDescription(
                programName,
                fittingMapId,
                isCompressionRatioEnabled,
                isWindNoiseReductionEnabled,
                isBeamFormingAdaptiveEnabled);
        }

        /// <summary>
        /// Groups written by this class are tagged V2, which matches the compression ratio being
        /// kept as a V2 double.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        /// <summary>
        /// Creates a basic <see cref="DataBag"/> and adds values into it which are common for both verification or normal data group.
        /// </summary>
        /// <returns>DataBag with common values.</returns>
        protected override DataBag CreateDataBag()
        {
            // Every field is handed to AddDataItem, including the nullable ones that are null when
            // a setting does not apply.
            DataBag data = base.CreateDataBag(); 
            data.AddDataItem(Keys.CompressionRatio, this.compressionRatio);
            data.AddDataItem(Keys.DefaultSensitivity, this.defaultSensitivity);
            data.AddDataItem(Keys.BeamFormingMode, this.beamFormingMode);
            data.AddDataItem(Keys.BeamFormingAdaptiveThreshold, this.beamFormingAdaptiveThreshold);
            data.AddDataItem(Keys.AutomaticSceneMode, this.automaticSceneMode);
            data.AddDataItem(Keys.NoiseReductionMode, this.noiseReductionMode);
            data.AddDataItem(Keys.TransientReductionMode, this.transientReductionMode);
            data.AddDataItem(Keys.WindNoiseReductionMode, this.windNoiseReductionMode);
            return data;
        }

        /// <summary>
        /// Numeric keys that identify each value in the DataBag; writing and reading both use these
        /// constants, so changing one breaks the match with images written under the old number.
        /// </summary>
        private static class Keys
        {
            public const ushort CompressionRatio = 2;
            public const ushort DefaultSensitivity = 5;
            public const ushort BeamFormingMode = 6;
            public const ushort BeamFormingAdaptiveThreshold = 7;
            public const ushort AutomaticSceneMode = 8;
            public const ushort NoiseReductionMode = 9;
            public const ushort TransientReductionMode = 10;
            public const ushort WindNoiseReductionMode = 11;
        }

        private readonly DataItem<double> compressionRatio;
        private readonly DataItem<float> defaultSensitivity;
        /// <summary>
        /// The nullable fields are null when the automatic scene mode made the setting irrelevant
        /// or when the image did not carry it.
        /// </summary>
        private readonly DataItem<byte>? beamFormingMode;
        private readonly DataItem<byte>? beamFormingAdaptiveThreshold;
        private readonly DataItem<byte> automaticSceneMode;
        private readonly DataItem<byte>? noiseReductionMode;
        private readonly DataItem<byte>? transientReductionMode;
        private readonly DataItem<byte>? windNoiseReductionMode;
    }
}
