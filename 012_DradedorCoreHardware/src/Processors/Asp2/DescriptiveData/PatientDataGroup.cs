/*
 * Converts a patient record to and from a keyed, versioned descriptive-data group so it can be
 * written into an image and rebuilt later. The public constructor copies a Patient into per-field
 * DataItem values, each tagged DescriptiveDataVersion.V2, and CreateDataBag writes them under the
 * numeric Keys. CreateFromImage parses an image into a DataBag and passes it to the private
 * constructor. That constructor reads required fields by key, and reads optional fields either
 * through V1 helpers or by key, depending on the bag's version. CreatePatient then checks that the
 * disabled-channel arrays agree and builds a new Patient from the stored values plus the bilateral
 * flag and hardware description the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Processors.DescriptiveData;
using Dradedor.Core.Utility.Common;
using Dradedor.Core.Utility.Common.KeyManagement;


namespace Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData
{
    /// <summary>
    /// Each field holds a value together with the descriptive-data version it was written under.
    /// The fields are filled once, in one of the two constructors, and are never changed
    /// afterwards.
    /// </summary>
    internal class PatientDataGroup : RootDataGroup
    {
        /// <summary>
        /// The patient's Guid as bytes; CreatePatient turns it back with new Guid(bytes), so the
        /// array must keep the 16-byte layout that Guid.ToByteArray produces.
        /// </summary>
        private readonly DataItem<byte[]> identity;
        /// <summary>
        /// Nullable items are optional: null means the patient had no value, and CreatePatient then
        /// passes Optional&lt;string&gt;.Empty or null instead.
        /// </summary>
        private readonly DataItem<string>? title;
        private readonly DataItem<byte> gender;
        private readonly DataItem<string> firstName;
        private readonly DataItem<string>? middleName;
        private readonly DataItem<string> lastName;

        // The source DataItem<string> is derived from DateTime.ToString()
        private readonly DataItem<string> birthDate;
        /// <summary>
        /// Enum-backed fields are stored as single bytes through ToByte and are turned back with
        /// ToEnum in CreatePatient, so the enum's underlying values define the stored data.
        /// </summary>
        private readonly DataItem<byte> earSide;
        private readonly DataItem<byte> etiology;
        private readonly DataItem<string>? etiologyUserSpecified;
        // The source DataItem<string> is derived from DateTime.ToString()
        private readonly DataItem<string>? deafnessOnsetDate;
        // The source DataItem<string> is derived from DateTime.ToString()
        private readonly DataItem<string> surgicalDate;
        private readonly DataItem<string> implantSerialNumber;
        private readonly DataItem<byte> implantType;
        private readonly DataItem<byte> electrodeArrayType;
        /// <summary>
        /// The three disabled-channel arrays run in parallel, with one entry per channel at the
        /// same position in each. They are either all set or all null, and CreatePatient rejects
        /// any other combination.
        /// </summary>
        private readonly DataItem<byte[]>? disabledChannelIndices;
        private readonly DataItem<byte[]>? disabledChannelReasons;
        private readonly DataItem<string[]>? disabledChannelOtherReasons;
        /// <summary>
        /// Stored after ConvertToDescriptiveCoilType, not as the hardware coil type itself;
        /// CreatePatient never reads it back, since the caller supplies the hardware description.
        /// </summary>
        private readonly DataItem<byte> processorCoilType;
        private readonly DataItem<byte> processorCoilMagnetStrength;
        private readonly DataItem<string>? processorCoilMagnetStrengthUserSpecified;
        /// <summary>
        /// The three hearing-aid items are set together from one HearingAidInformation value.
        /// CreatePatient builds a HearingAidInformation only when all three are present.
        /// </summary>
        private readonly DataItem<byte>? contralateralHearingAidType;
        private readonly DataItem<float>? contralateralHearingAidDelayMilliseconds;
        private readonly DataItem<string>? contralateralHearingAidModel;

        /// <summary>
        /// Builds a group from a live Patient for writing. The base receives the author and the
        /// creation and modification times, and every item created here is tagged V2.
        /// </summary>
        public PatientDataGroup(Patient patient, IAsymmetricKeyStore verificationKeyStore, IKeyStore encryptionKeyStore)
            : base(DataGroupType.Patient, patient.LastModifiedBy, patient.CreationTime, patient.LastModificationTime, verificationKeyStore, encryptionKeyStore)
        {
            // Guid.ToByteArray yields the 16 bytes that new Guid(byte[]) in CreatePatient turns
            // back into the same identity.
            identity = (patient.Identity.ToByteArray(), DescriptiveDataVersion.V2);

            if (patient.Title.HasValue)
            {
                // Free-text fields go through Truncate with a fixed limit: 50 for title,
                // magnet-strength text and hearing-aid model, and 100 for names, etiology text and
                // channel reasons.
                title = (patient.Title.Value.Truncate(50), DescriptiveDataVersion.V2);
            }

            gender = (patient.Gender.ToByte(), DescriptiveDataVersion.V2);
            firstName = (patient.FirstName.Truncate(100), DescriptiveDataVersion.V2);

            if (patient.MiddleName.HasValue)
            {
                middleName = (patient.MiddleName.Value.Truncate(100), DescriptiveDataVersion.V2);
            }

            lastName = (patient.LastName.Truncate(100), DescriptiveDataVersion.V2);
            // Only the date part of the birth date is kept, and invariant culture makes the text
            // independent of the machine's culture settings. The surgery and deafness-onset dates
            // below keep their time part.
            birthDate = (patient.BirthDate.Date.ToString(CultureInfo.InvariantCulture), DescriptiveDataVersion.V2);
            earSide = (patient.EarSide.ToByte(), DescriptiveDataVersion.V2);
            etiology = (patient.MedicalInformation.Etiology.ToByte(), DescriptiveDataVersion.V2);

            if (patient.MedicalInformation.EtiologyUserSpecified.HasValue)
            {
                etiologyUserSpecified = (patient.MedicalInformation.EtiologyUserSpecified.Value.Truncate(100), DescriptiveDataVersion.V2);
            }

            if (patient.MedicalInformation.DeafnessOnsetDate.HasValue)
            {
                // Written with invariant culture so that the ToDateTime calls in CreatePatient can
                // read it back on a machine with another culture.
                deafnessOnsetDate = (patient.MedicalInformation.DeafnessOnsetDate.Value.ToString(CultureInfo.InvariantCulture), DescriptiveDataVersion.V2);
            }

            surgicalDate = (patient.ImplantInformation.SurgeryDate.ToString(CultureInfo.InvariantCulture), DescriptiveDataVersion.V2);
            // The serial number is stored without any truncation.
            implantSerialNumber = (patient.HardwareDescription.Implant.ProductSerialNumber, DescriptiveDataVersion.V2);
            implantType = (patient.HardwareDescription.Implant.Type.ToByte(), DescriptiveDataVersion.V2);
            electrodeArrayType = (patient.HardwareDescription.ElectrodeArray.Type.ToByte(), DescriptiveDataVersion.V2);

            var disabledElectrodeChannels = patient.ImplantInformation.DisabledElectrodeChannels;
            // With no disabled channels, all three arrays stay null rather than empty, which keeps
            // them consistent for the HasValue checks in CreatePatient.
            if (disabledElectrodeChannels.Count > 0)
            {
                disabledChannelIndices = (disabledElectrodeChannels.Select((ch) => ch.Index).ToArray(), DescriptiveDataVersion.V2);
                disabledChannelReasons = (disabledElectrodeChannels.Select((ch) => (byte)ch.Reason).ToArray(), DescriptiveDataVersion.V2);
                // A channel without a user-specified reason is stored as an empty string so the
                // array keeps one entry per channel. For example, channels {3, reason A, "worn"}
                // and {7, reason B, none} give indices [3,7], reasons [A,B] and texts ["worn",""].
                disabledChannelOtherReasons = (disabledElectrodeChannels.Select((ch) => ch.ReasonUserSpecified.HasValue ? ch.ReasonUserSpecified.Value.Truncate(100) : string.Empty).ToArray(), DescriptiveDataVersion.V2);
            }

            processorCoilType = (patient.HardwareDescription.ProcessorCoil.Type.ConvertToDescriptiveCoilType().ToByte(), DescriptiveDataVersion.V2);
            processorCoilMagnetStrength = (patient.ProcessorCoilMagnetInformation.Strength.ToByte(), DescriptiveDataVersion.V2);

            if (patient.ProcessorCoilMagnetInformation.StrengthUserSpecified.HasValue)
            {
                processorCoilMagnetStrengthUserSpecified = (patient.ProcessorCoilMagnetInformation.StrengthUserSpecified.Value.Truncate(50), DescriptiveDataVersion.V2);
            }

            if (patient.ContralateralHearingAidInformation.HasValue)
            {
                contralateralHearingAidType = (patient.ContralateralHearingAidInformation.Value.Type.ToByte(), DescriptiveDataVersion.V2);
                // Convert.ToSingle turns the delay into a float, which is the type both
                // constructors store and the value CreatePatient passes on.
                contralateralHearingAidDelayMilliseconds = (Convert.ToSingle(patient.ContralateralHearingAidInformation.Value.DelayMilliseconds), DescriptiveDataVersion.V2);
                contralateralHearingAidModel = (patient.ContralateralHearingAidInformation.Value.Model.Truncate(50), DescriptiveDataVersion.V2);
            }
        }

        /// <summary>
        /// Rebuilds a group from a parsed bag. Each GetPrimitive call returns the value together
        /// with the version byte it was stored with, and that byte is kept rather than replaced
        /// with V2.
        /// </summary>
        private PatientDataGroup(DataBag source, IAsymmetricKeyStore verificationKeyStore, IKeyStore encryptionKeyStore)
            : base(source, DataGroupType.Patient, verificationKeyStore, encryptionKeyStore)
        {
            // Required items are read unconditionally; each must be present in every bag, old or
            // new.
            var identity = source.GetPrimitive<byte[]>(Keys.Identity);
            this.identity = (identity.Item1, (DescriptiveDataVersion)identity.Item2);

            var gender = source.GetPrimitive<byte>(Keys.Gender);
            this.gender = (gender.Item1, (DescriptiveDataVersion)gender.Item2);

            var firstName = source.GetPrimitive<string>(Keys.FirstName);
            this.firstName = (firstName.Item1, (DescriptiveDataVersion)firstName.Item2);

            var lastName = source.GetPrimitive<string>(Keys.LastName);
            this.lastName = (lastName.Item1, (DescriptiveDataVersion)lastName.Item2);

            var birthDate = source.GetPrimitive<string>(Keys.BirthDate);
            this.birthDate = (birthDate.Item1, (DescriptiveDataVersion)birthDate.Item2);

            var earSide = source.GetPrimitive<byte>(Keys.EarSide);
            this.earSide = (earSide.Item1, (DescriptiveDataVersion)earSide.Item2);

            var etiology = source.GetPrimitive<byte>(Keys.Etiology);
            this.etiology = (etiology.Item1, (DescriptiveDataVersion)etiology.Item2);

            var surgicalDate = source.GetPrimitive<string>(Keys.SurgicalDate);
            this.surgicalDate = (surgicalDate.Item1, (DescriptiveDataVersion)surgicalDate.Item2);

            var implantSerialNumber = source.GetPrimitive<string>(Keys.ImplantSerialNumber);
            this.implantSerialNumber = (implantSerialNumber.Item1, (DescriptiveDataVersion)implantSerialNumber.Item2);

            var implantType = source.GetPrimitive<byte>(Keys.ImplantType);
            this.implantType = (implantType.Item1, (DescriptiveDataVersion)implantType.Item2);

            var electrodeArrayType = source.GetPrimitive<byte>(Keys.ElectrodeArrayType);
            this.electrodeArrayType = (electrodeArrayType.Item1, (DescriptiveDataVersion)electrodeArrayType.Item2);

            var processorCoilType = source.GetPrimitive<byte>(Keys.ProcessorCoilType);
            this.processorCoilType = (processorCoilType.Item1, (DescriptiveDataVersion)processorCoilType.Item2);

            var processorCoilMagnetStrength = source.GetPrimitive<byte>(Keys.ProcessorCoilMagnetStrength);
            this.processorCoilMagnetStrength = (processorCoilMagnetStrength.Item1, (DescriptiveDataVersion)processorCoilMagnetStrength.Item2);

            // Bags of version V1 store the optional items differently, so they are read through
            // the V1 helpers, using the same numeric ids as Keys along with a default value for
            // each.
            if (source.Version == (byte)DescriptiveDataVersion.V1)
            {
                title = source.GetOptionalStringItemV1(1, string.Empty);
                middleName = source.GetOptionalStringItemV1(4, string.Empty);
                etiologyUserSpecified = source.GetOptionalStringItemV1(9, string.Empty);
                // The default passed here is a date string rather than an empty one, unlike the
                // other optional strings.
                deafnessOnsetDate = source.GetOptionalStringItemV1(10, "01.01.0001 00:00:00");
                disabledChannelIndices = source.GetOptionalArrayItemV1<byte>(15);
                disabledChannelReasons = source.GetOptionalArrayItemV1<byte>(16);
                disabledChannelOtherReasons = source.GetOptionalArrayItemV1<string>(17);
                processorCoilMagnetStrengthUserSpecified = source.GetOptionalStringItemV1(21, string.Empty);
                contralateralHearingAidType = source.GetOptionalByteItemV1(22, 0);
                contralateralHearingAidDelayMilliseconds = source.GetOptionalFloatItemV1(23, 0);

                // V1 data has no model item, yet CreatePatient needs type, delay and model all
                // present before it builds hearing-aid information. A fixed "Unknown" model tagged
                // V2 keeps the hearing-aid type and delay from being dropped.
                if (contralateralHearingAidType.HasValue)
                {
                    contralateralHearingAidModel = ("Unknown", DescriptiveDataVersion.V2);
                }
            }
            else
            {
                // Newer bags store optional items under their keys; a missing key gives null, and
                // the stored version byte is kept when the key is present.
                var title = source.GetOptionalPrimitive<string>(Keys.Title);
                this.title = title.HasValue ? (DataItem<string>)(title.Value.Item1, (DescriptiveDataVersion)title.Value.Item2) : (DataItem<string>?)null;

                var middleName = source.GetOptionalPrimitive<string>(Keys.MiddleName);
                this.middleName = middleName.HasValue ? (DataItem<string>)(middleName.Value.Item1, (DescriptiveDataVersion)middleName.Value.Item2) : (DataItem<string>?)null;

                var etiologyUserSpecified = source.GetOptionalPrimitive<string>(Keys.EtiologyUserSpecified);
                this.etiologyUserSpecified = etiologyUserSpecified.HasValue ? (DataItem<string>)(etiologyUserSpecified.Value.Item1, (DescriptiveDataVersion)etiologyUserSpecified.Value.Item2) : (DataItem<string>?)null;

                var deafnessOnsetDate = source.GetOptionalPrimitive<string>(Keys.DeafnessOnsetDate);
                this.deafnessOnsetDate = deafnessOnsetDate.HasValue ? (DataItem<string>)(deafnessOnsetDate.Value.Item1, (DescriptiveDataVersion)deafnessOnsetDate.Value.Item2) : (DataItem<string>?)null;

                var disabledChannelIndices = source.GetOptionalPrimitive<byte[]>(Keys.DisabledChannelIndices);
                this.disabledChannelIndices = disabledChannelIndices.HasValue ? (DataItem<byte[]>)(disabledChannelIndices.Value.Item1, (DescriptiveDataVersion)disabledChannelIndices.Value.Item2) : (DataItem<byte[]>?)null;

                var disabledChannelReasons = source.GetOptionalPrimitive<byte[]>(Keys.DisabledChannelReasons);
                this.disabledChannelReasons = disabledChannelReasons.HasValue ? (DataItem<byte[]>)(disabledChannelReasons.Value.Item1, (DescriptiveDataVersion)disabledChannelReasons.Value.Item2) : (DataItem<byte[]>?)null;

                var disabledChannelOtherReasons = source.GetOptionalPrimitive<string[]>(Keys.DisabledChannelOtherReasons);
                this.disabledChannelOtherReasons = disabledChannelOtherReasons.HasValue ? (DataItem<string[]>)(disabledChannelOtherReasons.Value.Item1, (DescriptiveDataVersion)disabledChannelOtherReasons.Value.Item2) : (DataItem<string[]>?)null;

                var processorCoilMagnetStrengthUserSpecified = source.GetOptionalPrimitive<string>(Keys.ProcessorCoilMagnetStrengthUserSpecified);
                this.processorCoilMagnetStrengthUserSpecified = processorCoilMagnetStrengthUserSpecified.HasValue ? (DataItem<string>)(processorCoilMagnetStrengthUserSpecified.Value.Item1, (DescriptiveDataVersion)processorCoilMagnetStrengthUserSpecified.Value.Item2) : (DataItem<string>?)null;

                var contralateralHearingAidType = source.GetOptionalPrimitive<byte>(Keys.ContralateralHearingAidType);
                this.contralateralHearingAidType = contralateralHearingAidType.HasValue ? (DataItem<byte>)(contralateralHearingAidType.Value.Item1, (DescriptiveDataVersion)contralateralHearingAidType.Value.Item2) : (DataItem<byte>?)null;

                var contralateralHearingAidDelayMilliseconds = source.GetOptionalPrimitive<float>(Keys.ContralateralHearingAidDelayMilliseconds);
                this.contralateralHearingAidDelayMilliseconds = contralateralHearingAidDelayMilliseconds.HasValue ? (DataItem<float>)(contralateralHearingAidDelayMilliseconds.Value.Item1, (DescriptiveDataVersion)contralateralHearingAidDelayMilliseconds.Value.Item2) : (DataItem<float>?)null;

                var contralateralHearingAidModel = source.GetOptionalPrimitive<string>(Keys.ContralateralHearingAidModel);
                this.contralateralHearingAidModel = contralateralHearingAidModel.HasValue ? (DataItem<string>)(contralateralHearingAidModel.Value.Item1, (DescriptiveDataVersion)contralateralHearingAidModel.Value.Item2) : (DataItem<string>?)null;
            }
        }

        /// <summary>
        /// Entry point for reading: the image is parsed into a DataBag with the given key stores,
        /// and the same stores are passed on to the group's base class.
        /// </summary>
        public static PatientDataGroup CreateFromImage(byte[] image, IAsymmetricKeyStore verificationKeyStore, IKeyStore encryptionKeyStore)
        {
            var bag = new DataBagImageParser(verificationKeyStore, encryptionKeyStore).Parse(image);
            return new PatientDataGroup(bag, verificationKeyStore, encryptionKeyStore);
        }

        /// <summary>
        /// Exposes a few hardware fields straight from the stored items, so a caller can inspect
        /// them without building a full Patient.
        /// </summary>
        public string ImplantSerialNumber => implantSerialNumber.Value;

        public ImplantType ImplantType => implantType.Value.ToEnum<ImplantType>();

        public ElectrodeArrayType ElectrodeArrayType => electrodeArrayType.Value.ToEnum<ElectrodeArrayType>();

        /// <summary>
        /// The caller supplies the bilateral flag and the hardware description, because neither is
        /// read back from the stored items. A fresh Patient is returned on each call.
        /// </summary>
        public Patient CreatePatient(bool isBilateral, HardwareDescription hardware)
        {
            // First check: the three disabled-channel arrays must be all present or all absent.
            // For example, indices without reasons throws before any Patient is built.
            if ((disabledChannelIndices.HasValue != disabledChannelReasons.HasValue) ||
                ((disabledChannelIndices.HasValue != disabledChannelOtherReasons.HasValue)))
            {
                throw new ArgumentException("Descriptive data of the patient is inconsistent regarding disabled electrode channels (missing arrays).");
            }

            var disabledElectrodeChannels = new List<DisabledElectrodeChannel>();
            if (disabledChannelIndices.HasValue && disabledChannelReasons.HasValue && disabledChannelOtherReasons.HasValue)
            {
                // Second check: when present, all three arrays must have the same length, since
                // entry i in each describes the same channel.
                if ((disabledChannelIndices.GetValue().Length != disabledChannelReasons.GetValue().Length) ||
                    (disabledChannelIndices.GetValue().Length != disabledChannelOtherReasons.GetValue().Length))
                {
                    throw new ArgumentException("Descriptive data of the patient is inconsistent regarding disabled electrode channels (sizes do not match).");
                }

                var count = disabledChannelIndices.GetValue().Length;
                for (byte i = 0; i < count; ++i)
                {
                    var other = disabledChannelOtherReasons.GetValue()[i];
                    var index = disabledChannelIndices.GetValue()[i];
                    // An empty or null reason text becomes Optional<string>.Empty, which mirrors
                    // how the Patient constructor stored a missing reason as an empty string.
                    disabledElectrodeChannels.Add(new DisabledElectrodeChannel(index, (ElectrodeChannelDisabledReason)disabledChannelReasons.GetValue()[i], string.IsNullOrEmpty(other) ? Optional<string>.Empty : other));
                }
            }

            // Stays null unless all three hearing-aid items exist; a bag with only some of them
            // yields a patient without hearing-aid information.
            HearingAidInformation hearingAidInformation = null;

            if (contralateralHearingAidType.HasValue && contralateralHearingAidDelayMilliseconds.HasValue && contralateralHearingAidModel.HasValue)
            {
                hearingAidInformation = new HearingAidInformation(contralateralHearingAidType.GetValue().ToEnum<HearingAidType>(), contralateralHearingAidDelayMilliseconds.GetValue(), contralateralHearingAidModel.GetValue());
            }

            // The stored date strings are parsed back with ToDateTime, and the audit timestamps
            // come from the base class's CreationTimestamp and ModificationTimestamp.
            // CreateProductInformation supplies the product information.
            return new Patient(
                new Guid(identity.Value),
                hardware,
                title.HasValue ? title.Value.Value : Optional<string>.Empty,
                firstName.Value,
                middleName.HasValue ? middleName.Value.Value : Optional<string>.Empty,
                lastName.Value,
                birthDate.Value.ToDateTime(),
                gender.Value.ToEnum<Gender>(),
                earSide.Value.ToEnum<EarSide>(),
                isBilateral,
                new ImplantInformation(surgicalDate.Value.ToDateTime(), disabledElectrodeChannels),
                new ProcessorCoilMagnetInformation(processorCoilMagnetStrength.Value.ToEnum<CoilMagnetStrength>(), processorCoilMagnetStrengthUserSpecified.HasValue ? processorCoilMagnetStrengthUserSpecified.Value.Value : Optional<string>.Empty),
                new MedicalInformation(etiology.Value.ToEnum<Etiology>(), etiologyUserSpecified.HasValue ? etiologyUserSpecified.Value.Value : Optional<string>.Empty, deafnessOnsetDate.HasValue ? deafnessOnsetDate.Value.Value.ToDateTime() : (DateTime?)null),
                hearingAidInformation,
                CreateProductInformation(),
                CreationTimestamp.Value.ToDateTime(),
                ModificationTimestamp.Value.ToDateTime());
        }

        /// <summary>
        /// Groups written by this class are always marked V2, even when they were read from a V1
        /// bag, so rewriting such a group stores the optional items under their keys instead of the
        /// V1 form.
        /// </summary>
        protected override DescriptiveDataVersion Version => DescriptiveDataVersion.V2;

        /// <summary>
        /// Starts from the base bag and then adds every item under its key. Optional fields are
        /// handed over as nullable items whether or not they were set, so the same code serves full
        /// and partial patients.
        /// </summary>
        protected override DataBag CreateDataBag()
        {
            var dataBag = base.CreateDataBag();

            dataBag.AddDataItem(Keys.Identity, identity);
            dataBag.AddDataItem(Keys.Title, title);
            dataBag.AddDataItem(Keys.Gender, gender);
            dataBag.AddDataItem(Keys.FirstName, firstName);
            dataBag.AddDataItem(Keys.MiddleName, middleName);
            dataBag.AddDataItem(Keys.LastName, lastName);
            dataBag.AddDataItem(Keys.BirthDate, birthDate);
            dataBag.AddDataItem(Keys.EarSide, earSide);
            dataBag.AddDataItem(Keys.Etiology, etiology);
            dataBag.AddDataItem(Keys.EtiologyUserSpecified, etiologyUserSpecified);
            dataBag.AddDataItem(Keys.DeafnessOnsetDate, deafnessOnsetDate);
            dataBag.AddDataItem(Keys.SurgicalDate, surgicalDate);
            dataBag.AddDataItem(Keys.ImplantSerialNumber, implantSerialNumber);
            dataBag.AddDataItem(Keys.ImplantType, implantType);
            dataBag.AddDataItem(Keys.ElectrodeArrayType, electrodeArrayType);
            dataBag.AddDataItem(Keys.DisabledChannelIndices, disabledChannelIndices);
            dataBag.AddDataItem(Keys.DisabledChannelReasons, disabledChannelReasons);
            dataBag.AddDataItem(Keys.DisabledChannelOtherReasons, disabledChannelOtherReasons);
            dataBag.AddDataItem(Keys.ProcessorCoilType, processorCoilType);
            dataBag.AddDataItem(Keys.ProcessorCoilMagnetStrength, processorCoilMagnetStrength);
            dataBag.AddDataItem(Keys.ProcessorCoilMagnetStrengthUserSpecified, processorCoilMagnetStrengthUserSpecified);
            dataBag.AddDataItem(Keys.ContralateralHearingAidType, contralateralHearingAidType);
            dataBag.AddDataItem(Keys.ContralateralHearingAidDelayMilliseconds, contralateralHearingAidDelayMilliseconds);
            dataBag.AddDataItem(Keys.ContralateralHearingAidModel, contralateralHearingAidModel);

            return dataBag;
        }

        #region Keys

        /// <summary>
        /// Numeric ids of each item within the patient group. The same numbers are used to write,
        /// read by key and read V1 items, so changing one would make existing images load into the
        /// wrong field. Id 18 is not used here.
        /// </summary>
        private static class Keys
        {
            public const UInt16 Identity = 0;
            public const UInt16 Title = 1;
            public const UInt16 Gender = 2;
            public const UInt16 FirstName = 3;
            public const UInt16 MiddleName = 4;
            public const UInt16 LastName = 5;
            public const UInt16 BirthDate = 6;
            public const UInt16 EarSide = 7;
            public const UInt16 Etiology = 8;
            public const UInt16 EtiologyUserSpecified = 9;
            public const UInt16 DeafnessOnsetDate = 10;
            public const UInt16 SurgicalDate = 11;
            public const UInt16 ImplantSerialNumber = 12;
            public const UInt16 ImplantType = 13;
            public const UInt16 ElectrodeArrayType = 14;
            public const UInt16 DisabledChannelIndices = 15;
            public const UInt16 DisabledChannelReasons = 16;
            public const UInt16 DisabledChannelOtherReasons = 17;
            public const UInt16 ProcessorCoilType = 19;
            public const UInt16 ProcessorCoilMagnetStrength = 20;
            public const UInt16 ProcessorCoilMagnetStrengthUserSpecified = 21;
            public const UInt16 ContralateralHearingAidType = 22;
            public const UInt16 ContralateralHearingAidDelayMilliseconds = 23;
            public const UInt16 ContralateralHearingAidModel = 24;
        }

        #endregion
    }
}
