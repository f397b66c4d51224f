/*
 * Holds one program's descriptive data: the fitting map identity plus optional processor-specific
 * settings, each as a versioned DataItem. RootDataGroup adds the shared creator and timestamp
 * items and turns the group into an image. A group is built in one of three ways: from a Program,
 * migrated from a fitting map Guid with Opus4 defaults, or parsed back from an image by
 * CreateFromImage. CreateProgram converts the group back into a Program and needs the complete
 * setting set for Opus4 or for Button3. CreateDataBag writes the items under Keys after the base
 * items.
 */
using System;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;
using Dradedor.Core.Fitting.Contracts.FittingMaps;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    internal class ProgramDataGroup : RootDataGroup
    {
        /// <summary>
        /// Item keys 0 to 5 for this group; the base group uses 10001 to 10007, so the two sets do
        /// not overlap. Changing a value breaks reading images written with the old key.
        /// </summary>
        private static class Keys
        {
            public const ushort FittingMapIdentity = 0;
            public const ushort TelecoilGain = 1;
            public const ushort MicrophoneDampening = 2;
            public const ushort DirectAudioInputGain = 3;
            public const ushort MicrophoneLevel = 4;
            public const ushort DirectAudioInputLevel = 5;
        }

        /// <summary>
        /// Stores the Guid's 16-byte ToByteArray form; FittingMapIdentity turns it back into a
        /// Guid, and new Guid(byte[]) throws unless the array has exactly 16 bytes.
        /// </summary>
        private readonly DataItem<byte[]> fittingMapIdentity;

        // Opus4
        private readonly DataItem<byte>? telecoilGain;
        /// <summary>
        /// Together with telecoilGain, CreateProgram needs this for Opus4; each item stays null
        /// when it has no value.
        /// </summary>
        private readonly DataItem<byte>? microphoneDampening;

        // Button3
        private readonly DataItem<byte>? directAudioInputGain;
        /// <summary>
        /// Together with directAudioInputGain and directAudioInputLevel, CreateProgram needs this
        /// for Button3; each item stays null when it has no value.
        /// </summary>
        private readonly DataItem<float>? microphoneLevel;
        private readonly DataItem<float>? directAudioInputLevel;

        /// <summary>
        /// Copies only the program values that are present and stamps each as V1. Convert.ToByte
        /// throws OverflowException for a value outside the byte range.
        /// </summary>
        public ProgramDataGroup(Program program, ProductInformation creator, DateTime creationTime, DateTime lastModificationTime, IAsymmetricKeyStore verificationKeyStore)
            : base(DataGroupType.Program, creator, creationTime, lastModificationTime, verificationKeyStore)
        {
            this.fittingMapIdentity = new DataItem<byte[]>(program.FittingMap.Identity.ToByteArray(), DescriptiveDataVersion.V1);

            if (program.TelecoilGain.HasValue)
                this.telecoilGain = new DataItem<byte>(Convert.ToByte(program.TelecoilGain.Value), DescriptiveDataVersion.V1);

            if (program.MicrophoneDampening.HasValue)
                this.microphoneDampening = new DataItem<byte>(Convert.ToByte(program.MicrophoneDampening.Value), DescriptiveDataVersion.V1);

            if (program.DirectAudioInputGain.HasValue)
                this.directAudioInputGain = new DataItem<byte>(Convert.ToByte(program.DirectAudioInputGain.Value), DescriptiveDataVersion.V1);

            if (program.MicrophoneLevel.HasValue)
                this.microphoneLevel = new DataItem<float>(Convert.ToSingle(program.MicrophoneLevel.Value), DescriptiveDataVersion.V1);

            if (program.DirectAudioInputLevel.HasValue)
                this.directAudioInputLevel = new DataItem<float>(Convert.ToSingle(program.DirectAudioInputLevel.Value), DescriptiveDataVersion.V1);
        }

        /// <summary>
        /// Migration path: for Opus4 it sets fixed defaults of telecoil gain 0 and microphone
        /// dampening 6 and leaves the Button3 items null. Any other processor throws
        /// ArgumentException naming the hardware parameter. A migrated group therefore can only
        /// produce an Opus4 program.
        /// </summary>
        public ProgramDataGroup(Guid fittingMapIdentity, HardwareDescription hardware, ProductInformation creator, DateTime creationTime, DateTime lastModificationTime, IAsymmetricKeyStore verificationKeyStore)
            : base(DataGroupType.Program, creator, creationTime, lastModificationTime, verificationKeyStore)
        {
            this.fittingMapIdentity = new DataItem<byte[]>(fittingMapIdentity.ToByteArray(), DescriptiveDataVersion.V1);

            if (hardware.Processor.IsOpus4)
            {
                this.telecoilGain = new DataItem<byte>(0, DescriptiveDataVersion.V1);
                this.microphoneDampening = new DataItem<byte>(6, DescriptiveDataVersion.V1);
            }
            else
            {
                throw new ArgumentException(
                    $"Processor type ({hardware.Processor.Type}) is not suitable for migrating program descriptive data.", nameof(hardware));
            }
        }

        /// <summary>
        /// Keeps each item's stored version instead of forcing V1. The identity item is required
        /// and the other five are optional, becoming null when absent. The base constructor rejects
        /// a bag whose TypeId is not Program before any of these reads.
        /// </summary>
        private ProgramDataGroup(DataBag source, IAsymmetricKeyStore verificationKeyStore)
            : base(source, DataGroupType.Program, verificationKeyStore)
        {
            // The first tuple element is the value and the second is the stored version, cast back
            // to DescriptiveDataVersion.
            var programIdentity = source.GetPrimitive<byte[]>(Keys.FittingMapIdentity);
            this.fittingMapIdentity = new DataItem<byte[]>(programIdentity.Item1, (DescriptiveDataVersion)programIdentity.Item2);

            var telecoilGain = source.GetOptionalPrimitive<byte>(Keys.TelecoilGain);
            this.telecoilGain = telecoilGain.HasValue
                ? new DataItem<byte>(telecoilGain.Value.Item1, (DescriptiveDataVersion)telecoilGain.Value.Item2)
                : (DataItem<byte>?)null;

            var microphoneDampening = source.GetOptionalPrimitive<byte>(Keys.MicrophoneDampening);
            this.microphoneDampening = microphoneDampening.HasValue
                ? new DataItem<byte>(microphoneDampening.Value.Item1, (DescriptiveDataVersion)microphoneDampening.Value.Item2)
                : (DataItem<byte>?)null;

            var directAudioInputGain = source.GetOptionalPrimitive<byte>(Keys.DirectAudioInputGain);
            this.directAudioInputGain = directAudioInputGain.HasValue
                ? new DataItem<byte>(directAudioInputGain.Value.Item1, (DescriptiveDataVersion)directAudioInputGain.Value.Item2)
                : (DataItem<byte>?)null;

            var microphoneLevel = source.GetOptionalPrimitive<float>(Keys.MicrophoneLevel);
            this.microphoneLevel = microphoneLevel.HasValue
                ? new DataItem<float>(microphoneLevel.Value.Item1, (DescriptiveDataVersion)microphoneLevel.Value.Item2)
                : (DataItem<float>?)null;

            var directAudioInputLevel = source.GetOptionalPrimitive<float>(Keys.DirectAudioInputLevel);
            this.directAudioInputLevel = directAudioInputLevel.HasValue
                ? new DataItem<float>(directAudioInputLevel.Value.Item1, (DescriptiveDataVersion)directAudioInputLevel.Value.Item2)
                : (DataItem<float>?)null;
        }

        /// <summary>
        /// Parses the image with a parser given the verification key store, then builds the group
        /// from the root bag. The same store is kept so a later GenerateImage can use it.
        /// </summary>
        public static ProgramDataGroup CreateFromImage(byte[] image, IAsymmetricKeyStore verificationKeyStore)
        {
            var rootDataBag = new DataBagImageParser(verificationKeyStore).Parse(image);
            return new ProgramDataGroup(rootDataBag, verificationKeyStore);
        }

        /// <summary>
        /// Round-trips the constructor's conversion: a Guid passed through ToByteArray and then new
        /// Guid gives the same Guid back.
        /// </summary>
        public Guid FittingMapIdentity => new Guid(this.fittingMapIdentity.Value);

        /// <summary>
        /// The Opus4 check comes first, so hardware reporting both Opus4 and Button3 takes the
        /// Opus4 branch. Items not needed by the chosen branch are ignored. For example, a migrated
        /// group with gain 0 and dampening 6 yields an Opus4 program, but on Button3 hardware it
        /// throws because the three Button3 items are null.
        /// </summary>
        public Program CreateProgram(AsmConfiguration asmConfiguration, IndicatorsConfiguration indicatorsConfiguration, FittingMap map, HardwareDescription hardware)
        {
            if (hardware.Processor.IsOpus4)
            {
                if ((this.telecoilGain.HasValue) && (this.microphoneDampening.HasValue))
                {
                    var program = Program.CreateForOpus4(hardware, asmConfiguration, indicatorsConfiguration, map,
                        this.telecoilGain.GetValue(), this.microphoneDampening.GetValue());

                    return program;
                }
                else
                {
                    throw new ArgumentException(
                        $"Program data group is incomplete for creating the program for processor type ({hardware.Processor.Type}).");
                }
            }
            else if (hardware.Processor.IsButton3)
            {
                if (this.directAudioInputGain.HasValue && this.microphoneLevel.HasValue &&
                    this.directAudioInputLevel.HasValue)
                {
                    var program = Program.CreateForButton3(hardware, asmConfiguration, indicatorsConfiguration, map,
                        this.directAudioInputGain.GetValue(), this.microphoneLevel.GetValue(),
                        this.directAudioInputLevel.GetValue());

                    return program;
                }
                else
                {
                    throw new ArgumentException(
                        $"Program data group is incomplete for creating the program for processor type ({hardware.Processor.Type}).");
                }
            }
            else
            {
                throw new ArgumentException(
                    $"Processor type ({hardware.Processor.Type}) is not suitable for creating the program.");
            }
        }

        /// <summary>
        /// Written by the base CreateDataBag into the bag header as a byte.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V1;

        /// <summary>
        /// Calls the base first so the root items go in before the program items. All six keys are
        /// passed to AddDataItem even when an optional item is null.
        /// </summary>
        protected override DataBag CreateDataBag()
        {
            var bag = base.CreateDataBag();

            bag.AddDataItem(Keys.FittingMapIdentity, this.fittingMapIdentity);
            bag.AddDataItem(Keys.TelecoilGain, this.telecoilGain);
            bag.AddDataItem(Keys.MicrophoneDampening, this.microphoneDampening);
            bag.AddDataItem(Keys.DirectAudioInputGain, this.directAudioInputGain);
            bag.AddDataItem(Keys.MicrophoneLevel, this.microphoneLevel);
            bag.AddDataItem(Keys.DirectAudioInputLevel, this.directAudioInputLevel);

            return bag;
        }
    }
}
