using System;
using System.Collections.Generic;

namespace Dradedor.Legacy.Core.CommonTypes {
    /// <summary>Describes the automatic scene mode for an OPUS 3 processor.</summary>
    public enum AutomaticSceneMode {
        Off, Mild, Strong
    }

    /// <summary>Describes the adaptive threshold level for adaptive beam forming</summary>
    public enum BeamFormingAdaptiveThresholdLevel {
        /// <summary>
        /// The values are 0 and 2, not 0 and 1. Casting from a stored or transmitted number such as
        /// 1 gives an undefined member rather than an error.
        /// </summary>
        Low = 0, High = 2
    }

    /// <summary>Describes the beam forming mode for beam forming processors such as OPUS 4.</summary>
    public enum BeamFormingMode {
        Omni, Fixed, Adaptive
    }

    /// <summary>Describes the results of an impedance measurements.</summary>
    [Flags]
    public enum ChannelImpedanceStatus {
        None = 0,
        ShortCircuit = 1,
        ImpedanceStatusHi = 2,
        GroundPathImpedanceHi = 4,
        ImpedanceStatusUndefined = 8,
        ImpedanceStatusLi = 16
    }

    /// <summary>Describes the magnet strength of a transmitter coil.</summary>
    public enum CoilMagnetStrength {
        /// <summary>
        /// Values are sparse: Standard, Strong and SuperStrong are 1 to 3, then Weak is 5, Other is
        /// 9 and Unknown is 10. Insert new members with explicit values so the existing numbers do
        /// not shift.
        /// </summary>
        Standard = 1, Strong, SuperStrong, Weak = 5, Other = 9, Unknown = 10
    }

    /// <summary>Describes a transmitter coil type.</summary>
    public enum CoilType {
        EcbCoil = 1,
        EcbXCoil,
        Dib2Coil,
        Dib2I100Coil,
        ComTPlusPCoil,
        DCoil,
        DCoilT,
        // Names the hardware code uses for the coils above: the coil factory, the button
        // processor and the descriptive data (a DCoilT block means a small coil) each test for them.
        DcoilT = DCoilT, ButtonCoil = DCoilT, Button3MultiTransmitterCoil = DCoilT, RecipientProcessorCoil = DCoilT,
        Small = DCoilT, Large = DCoil,
        HandyImpl = 8
    }

    /// <summary>Referes to the protocol the device uses to communicate, which in turn is dependant on the device product series.</summary>
    public enum DataProtocolType {
        Dp40X, Dp40C, Dp40Plus, Dp40PlusPlus, Dp40PlusPlusExtended, Dp40PlusPlusModified,
        Proto1, Proto2, Proto3
    }

    /// <summary>Whether the device being fitted is a receiver (coil) or a stimulator (processor).</summary>
    public enum DeviceType { Coil, Processor, ProcessorCoil = Coil }

    /// <summary>Indicates what ear a implant/hearing aid relates to.</summary>
    public enum EarSide { Left, Right }

    /// <summary>The type of the EEPROM, other types such as the 24C25 EEPROM aren't supported, and currently there are none implemented.</summary>
    public enum EepromType { AT24CM01UUMT = 0, SpiMx25r6435F = AT24CM01UUMT }

    /// <summary>Type of the elctrode array, e.g. Standard8, Flex28</summary>
    /// <remarks>Remarks about enum members (short):<br />
    /// values up to Flex24 are mechanically compatible with T-Series and CI30<br />
    /// values from Flex28 upwards are mechanically incompatible with T-Series and CI30<br />
    /// number at the end indicates number of channels<br />
    /// 1st value: more compact ABI array with 16 electrodes<br />
    /// 2nd value: more compact cochlea array with 62 electrodes<br />
    /// T8: 8 active and 1 ground electrode every 2mm over 16mm insertion length<br />
    /// T12: 12 active and 1 ground electrode every 1.35mm over cca 16.2mm insertion length<br />
    /// 3rd value: oval electrode shape<br />
    /// 4th value: longer array (unused for actual array, but possible model-wise)<br />
    /// 5th value: "soft tips" - spheres of silastic on the active electrodes for a softer touch on delicate parts of the ear
    /// number at the end indicates number of active channels</remarks>
    public enum ElectrodeArrayType {
        /// <summary>
        /// ABI starts at 1, so default(ElectrodeArrayType) is not a defined member.
        /// </summary>
        ABI = 1,
        Split8, Split12, Compressed8, Compressed12, Medium, Standard8, Standard12,
        Form19, Form24,
        Flex20, Flex24, Flex26, Flex28, FlexSoft, Flex34,
        Mg8Stark8, Mg8Norm, Mg9Stark9, Mg9Norm, Mg12, Mg13, Mg14, Mg15, Mg16, Mg18, Mg21, Mg24Standard, Mg24Flexible,
        Btnt21, Btnt24, Pulsar324
    }

    /// <summary>Describes the etiology of the patient's hearing problem.</summary>
    public enum Etiology {
        /// <summary>
        /// Starts at 1, so an unset value, which is 0, matches no member and is distinct from
        /// Unknown and Other.
        /// </summary>
        Meningitis = 1,
        MeningitisOtotoxic,
        Ototoxic,
        Mastoiditis,
        Measles,
        Hereditary,
        Mumps,
        ChargeSyndrom,
        Trauma,
        ViralInfection,
        Malformation,
        WaardenburgSyndrom,
        UshersSyndrom,
        SuddenHearingLoss,
        ProgressiveHearingLoss,
        Otosclerosis,
        Sepsis,
        SkullTrauma,
        Unknown,
        Other
    }

    /// <summary>Used to describe the frequency bank distribution in which frequencies, and implicitly the audio range, are assigned to the channels.</summary>
    public enum FrequencyBandDistributionType {
        Logarithmic = 0,
        LinLog = 1,
        Tonotopic = 2,
        LinearIncreasing = 3,
        LogarithmicFS = 4,
        UserDefined = 5
    }

    /// <summary>Describes the gender of the patient.</summary>
    public enum Gender { Other, Female, Male }

    /// <summary>Describe the type of hearing aid that the patient is using.</summary>
    public enum HearingAidType { BehindTheEar = 1, InTheEar, InTheCanal, CompletelyInTheCanal, ReceiverInTheEar, Other = 9 }

    /// <summary>Cochlear implant types identified by the command 'Inquire Device Info'</summary>
    public enum ImplantType {
        /// <summary>
        /// The numeric values are fixed explicitly. Do not reorder these members, because the
        /// numbers identify the implant type.
        /// </summary>
        C41 = 1,    //after zimage 108xxx
        C40H = 2,
        C40 = 3,    //after zimage 103xxx
        C40Plus = 4,
        Pulsar = 5,
        Sonata = 6,
        FL2 = 7,
        Rim = 8,    //and newer
        Duet = 9,
        Duet2 = 10,
        SonataTi100 = 11,
        Sonata2 = 12,
        Naida = 13,
        Naida2 = 14
    }

    ///<summary>describes the source the initial MCL levels were derived from, currently only used for internal research</summary>
    public enum InitialMclSourceType {
        ARTFit = 1, WizART, ESRT
    }

    ///<summary>describes the type of the maplaw - that defines the overall mapping of uncompressed magnitude to compressed magnitude</summary>
    public enum MaplawType {
        /// <summary>
        /// Values are sparse: 1, 3, 4 and 8. Assign explicit values when adding members.
        /// </summary>
        Logarithmic = 1, SshapedClassic = 3, FileMaplaw = 4, ChannelSpecific = 8
    }

    /// <summary>describes the Noise Reduction mode for an OPUS 3 processor.</summary>
    public enum NoiseReductionMode {
        Off, Mild, Strong
    }

    /// <summary>Equates with the DFA.DeviceName that refers to which model in the OPUS production lines the processor is.</summary>
    public enum ProcessorType {
        /// <summary>
        /// Numbering starts at 1 and the rest follow implicitly. Inserting a member mid-list
        /// renumbers every later model. Append new models at the end instead.
        /// </summary>
        TempoPlus = 1,
        TempoPlusFsp,
        TempoPlusPlus,
        ButtonProcessor,
        Opus3,
        Opus3Eas,
        ButtonProcessor2,
        Opus4Me1510,
        Opus4Me1511,
        Opus4Me1512,
        Opus4Me1513,
        Opus4EasMe1520,
        Opus4EasMe1521,
        Opus4EasMe1522,
        Opus4EasMe1523,
        ButtonProcessor3Me1550,
        ButtonProcessor3Me1551,
        ButtonProcessor3Me1552,
        ButtonProcessor3Me1553,
        Naida4GylRite,
        Naida4GylLeft,
        Naida4PwrRite,
        Naida4PwrLeft,
        Naida4UpRite,
        Naida4UpLeft,
        Naida4CiLeft,
        Naida4CiRite,
        AsteriaOpus4GylRite,
        AsteriaOpus4GylLeft,
        AsteriaOpus4PwrRite,
        AsteriaOpus4PwrLeft,
        Piccolo2,
        Asp2AkuStandard,
        Asp2AkuAutomotive,
        Asp2CrsFionaStandard,
        Asp2CrsFionaAutomotive,
        Asp2CrsKappaWc,
        Asp2CrsKappaStandard,
        Asp2CrsKappaAutomotive,
        Asp2CrsUC2Standard,
        Asp2CrsUC2Automotive,
        Fi10Legacy,
        Fi10Extension,
        // The button processor as the hardware code names it on its way from connection to device.
        Asp2WinCrsButton3 = ButtonProcessor,
        Button3 = ButtonProcessor
    }

    /// <summary>Defines the pulse shape in a biphasic pulse stimulation.</summary>
    public enum PulsePolarity {
        CathodicFirst = 0,
        AnodicFirst
    }

    /// <summary>Defines the pulse shape type: biphasic or triphasic.</summary>
    public enum PulseShape {
        Biphasic = 0,
        Triphasic,
        TriphasicPrecise,
        PseudoTriphasicPrecise
    }

    /// <summary>The type of remote control of the processor, if it is different from the processor the IFP is running on top of - if it isn't we could determine the specific type of the remote, but there is currently no need to</summary>
    public enum RemoteControlType { FineTuner = 1, FineTunerEcho, Button3 }

    ///<summary>describes how Fast Behaviour Channels are fired - sequentially or simultaneously</summary>
    public enum StimulationMode { Sequential, Simultaneous }

    /// <summary>Could refer to both a device's or implant's stimulation strategy.</summary>
    public enum StrategyType {
        /// <summary>
        /// No explicit values are set, so the numbers follow declaration order. Append new
        /// strategies to keep existing numbers stable.
        /// </summary>
        CisPlusStrategy,
        HdcisStrategy,
        Fs1Strategy,
        Fs2Strategy,
        Fs2ParallelStrategy,
        HdcisGroupsStrategy,
        HdcisParallelStrategy,
    }

    ///<summary>describes the Transient Reduction mode for an OPUS 3 processor</summary>
    public enum TransientReductionMode {
        Off, Mild, Strong
    }

    /// <summary>distinguishes the volume modes for OPUS 2</summary>
    public enum VolumeMode { IBK = 0, RTI, Custom }

    /// <summary>describes the Wind Noise Reduction mode for an OPUS 3 processor.</summary>
    public enum WindNoiseReductionMode {
        Off, Mild, Strong
    }

    /// <summary>
    /// Groups the coil models that IsProcessorCoilType treats as processor coils. A new coil model
    /// must be added to this check by hand if it belongs to that group.
    /// </summary>
    public static class CoilTypeExtensions {
        public static bool IsProcessorCoilType(this CoilType type) =>
            type == CoilType.DCoil || type == CoilType.DCoilT || type == CoilType.ComTPlusPCoil;
    }

    /// <summary>
    /// The grouping sets below are fixed lists. A new ProcessorType member is in no group until it
    /// is added to the matching set. Opus4 EAS models are in both opus4Types and easTypes, so
    /// IsOpus4 and IsEas are not mutually exclusive.
    /// </summary>
    public static class ProcessorTypeExtensions {
        private static readonly ICollection<ProcessorType> opus4Types = new ProcessorType[] {
             ProcessorType.Opus4Me1510, ProcessorType.Opus4Me1511, ProcessorType.Opus4Me1512, ProcessorType.Opus4Me1513,
             ProcessorType.Opus4EasMe1520, ProcessorType.Opus4EasMe1521, ProcessorType.Opus4EasMe1522, ProcessorType.Opus4EasMe1523,
             ProcessorType.AsteriaOpus4GylRite, ProcessorType.AsteriaOpus4GylLeft, ProcessorType.AsteriaOpus4PwrRite, ProcessorType.AsteriaOpus4PwrLeft
         };
        public static bool IsOpus4(this ProcessorType type) => opus4Types.Contains(type);

        private static readonly ICollection<ProcessorType> button3Types = new ProcessorType[] {
            ProcessorType.ButtonProcessor3Me1550, ProcessorType.ButtonProcessor3Me1551,
            ProcessorType.ButtonProcessor3Me1552, ProcessorType.ButtonProcessor3Me1553
        };
        public static bool IsButton3(this ProcessorType type) => button3Types.Contains(type);

        /// <summary>
        /// Opus3Eas counts as EAS but not as Opus4. Tests for EAS should use IsEas rather than the
        /// Opus4 checks.
        /// </summary>
        private static readonly ICollection<ProcessorType> easTypes = new ProcessorType[] {
            ProcessorType.Opus3Eas,
            ProcessorType.Opus4EasMe1520, ProcessorType.Opus4EasMe1521,
            ProcessorType.Opus4EasMe1522, ProcessorType.Opus4EasMe1523
        };
        public static bool IsEas(this ProcessorType type) => easTypes.Contains(type);
    }

    /// <summary>Class describing the beam forming configuration</summary>
    public class BeamForming {
        public BeamForming(BeamFormingMode mode, BeamFormingAdaptiveThresholdLevel? adaptiveThresholdLevel) {
            Mode = mode;

            // Passing a level with Omni or Fixed also throws, not only a missing level with
            // Adaptive. Callers that hold a level from an earlier Adaptive setting must pass null
            // when they switch modes.
            if ((mode == BeamFormingMode.Adaptive && !adaptiveThresholdLevel.HasValue) ||
                (mode != BeamFormingMode.Adaptive && adaptiveThresholdLevel.HasValue)) {
                throw new ArgumentException($"Inconsistent beam forming parameters: {nameof(mode)}: {mode} and {nameof(adaptiveThresholdLevel)}: {adaptiveThresholdLevel}");
            }

            // Assigned only after the consistency check, so a thrown exception leaves no half-set
            // state visible to callers.
            this.adaptiveThresholdLevel = adaptiveThresholdLevel;
        }

        /// <summary>Returns the beam forming mode...</summary>
        public BeamFormingMode Mode { get; }

        /// <summary>Return the adaptive threshold level, only if the proper mode has been set, else an exception is thrown.</summary>
        public BeamFormingAdaptiveThresholdLevel AdaptiveThresholdLevel =>
            adaptiveThresholdLevel ?? throw new InvalidOperationException();

        readonly BeamFormingAdaptiveThresholdLevel? adaptiveThresholdLevel;
    }

    /// <summary>Generic class that represents the x and y axis in a Cartesian system</summary>
    public class Point {
        public Point(double x, double y) {
            X = x;
            Y = y;
        }
        /// <summary>X axis value</summary>
        public double X { get; }
        /// <summary>Y axis value</summary>
        public double Y { get; }
    }
}
