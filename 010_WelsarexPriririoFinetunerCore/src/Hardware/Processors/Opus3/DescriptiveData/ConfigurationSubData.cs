/*
 * Fills patient and implant properties from a DescriptiveData node whose type resolves to this
 * class. SetFromDescriptiveData checks the type and validates the patient id bytes. It then reads
 * strings, a byte-coded Gender, two dates stored as text, and map and volume counts, each through
 * the GetValue extensions, which return default for missing or differently typed values. Only
 * reading is implemented, and ToString renders the result for display.
 */
using Dradedor.Legacy.Core.CommonTypes;
using System;
using System.Globalization;

using Gender = Dradedor.Legacy.Core.CommonTypes.Gender;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.DescriptiveData
{
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Opus3.Common;

    public class ConfigurationSubData : IDescriptiveDataObject
    {
        /// <summary>
        /// These are the ids under which values are stored. SetFromDescriptiveData reads only a
        /// subset of them and ignores the rest.
        /// </summary>
        public enum DescriptiveId : byte
        {
            MapCount = 0,
            VolumesPerMap = 1,
            FittingDataGuid = 2,
            VolumeInfo = 3,
            FirstName = 4,
            LastName = 5,
            Birthday = 6,
            ImplantType = 7,
            ElectrodeType = 8,
            DisabledChannels = 9,
            DisabledChannelsReason = 10,
            IsEAS = 11,
            Side = 12,
            PatientId = 13,
            Gender = 14,
            MiddleName = 15,
            SurgeryDate = 16,
            ImplantSerial = 17,
            Etiology = 18,
            DeafnessOnset = 19,
            Title = 20,
            CoilType = 21,
            ProcessorCoil = 22,
            OtherProcessorCoil = 23,
            ProcessorsAsString = 24,
            DisabledOtherReasonText = 25,
            SoftwareVersion = 26,
            SoftwareProductName = 27,
            PatientDataCreationTime = 28
        }

        public Guid PatientId
        {
            get { return _patientId; }
            set { _patientId = value; }
        }

        public int MapCount
        {
            get { return _mapCount; }
            set { _mapCount = value; }
        }

        public int VolumesPerMap
        {
            get { return _volumesPerMap; }
            set { _volumesPerMap = value; }
        }

        /// <summary>
        /// Raw volume bytes for all maps; null when VolumeInfo is absent or not a byte array.
        /// </summary>
        public byte[] Volumes
        {
            get { return _volumes; }
            set { _volumes = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string MiddleName
        {
            get { return _middleName; }
            set { _middleName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public Gender Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        public DateTime Birthday
        {
            get { return _birthday; }
            set { _birthday = value; }
        }
        public DateTime SurgeryDate
        {
            get { return _surgeryDate; }
            set { _surgeryDate = value; }
        }

        public string ImplantTypeName
        {
            get { return _implantTypeName; }
            set { _implantTypeName = value; }
        }

        public string ImplantSerial
        {
            get { return _implantSerial; }
            set { _implantSerial = value; }
        }


        /// <summary>
        /// Calling this again overwrites every property except the two dates, which keep their
        /// prior value when parsing fails.
        /// </summary>
        public void SetFromDescriptiveData(DescriptiveData descriptiveData)
        {
            if (descriptiveData.DescribedType != GetType())
            {
                throw new InvalidOperationException();
            }

            // The patient id arrives as an array value, which the serializer builds as byte[] for
            // element code Byte. Any other type makes the cast yield null.
            byte[] patientGuidBytes = descriptiveData.GetValue((int)DescriptiveId.PatientId) as byte[];

            // The expected length is taken from a new Guid's byte array, which is 16, so a 15-byte
            // array, for example, throws. This check comes before every assignment, so a failure
            // leaves the object unchanged.
            if (patientGuidBytes == null || patientGuidBytes.Length != Guid.NewGuid().ToByteArray().Length)
            {
                throw new InvalidOperationException("PatientGuid is not valid");
            }

            PatientId = new Guid(patientGuidBytes);
            Title = descriptiveData.GetValue<string>((int)DescriptiveId.Title);
            FirstName = descriptiveData.GetValue<string>((int)DescriptiveId.FirstName);
            LastName = descriptiveData.GetValue<string>((int)DescriptiveId.LastName);
            MiddleName = descriptiveData.GetValue<string>((int)DescriptiveId.MiddleName);
            // Gender is stored as one byte and cast; a missing value becomes (Gender)0.
            Gender = (Gender)descriptiveData.GetValue<byte>((int)DescriptiveId.Gender);

            DateTime dt;

            // Dates are stored as text and parsed with the invariant culture. A missing value
            // (null) or unparseable text fails TryParse and leaves Birthday at its prior value,
            // which is DateTime.MinValue on a new instance.
            if (DateTime.TryParse(descriptiveData.GetValue<string>((int)DescriptiveId.Birthday), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                Birthday = dt;
            }

            // dt is reused, and SurgeryDate is overwritten only when its own parse succeeds.
            if (DateTime.TryParse(descriptiveData.GetValue<string>((int)DescriptiveId.SurgeryDate), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                SurgeryDate = dt;
            }

            ImplantTypeName = descriptiveData.GetValue<string>((int)DescriptiveId.ImplantType);
            ImplantSerial = descriptiveData.GetValue<string>((int)DescriptiveId.ImplantSerial);
            // MapCount and VolumesPerMap are read as byte and widened to int. A value stored under
            // another numeric type, for example Int32, fails the exact type match in
            // GetValue<byte> and yields 0.
            MapCount = descriptiveData.GetValue<byte>((int)DescriptiveId.MapCount);
            VolumesPerMap = descriptiveData.GetValue<byte>((int)DescriptiveId.VolumesPerMap);
            Volumes = descriptiveData.GetValue<byte[]>((int)DescriptiveId.VolumeInfo);
        }

        public DescriptiveData GetDescriptiveData()
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            // Volumes are joined with commas, so {3, 5} prints as 3,5; null gives empty text.
            string volumeString = Volumes == null ? string.Empty : string.Join(",", Volumes);

            string result =
                "== PatientData ==" + Environment.NewLine +

                $"Title:   { Title}" + Environment.NewLine +
                $"FirstName:   { FirstName }" + Environment.NewLine +
                $"MiddleName:   { MiddleName }" + Environment.NewLine +
                $"LastName:   { LastName }" + Environment.NewLine +
                $"Gender:   { Gender }" + Environment.NewLine +
                $"Birthday:   { Birthday }" + Environment.NewLine +
                $"SurgeryDate:   { SurgeryDate }" + Environment.NewLine +
                $"ImplantType:   { ImplantTypeName }" + Environment.NewLine +
                $"ImplantSerial:   { ImplantSerial }" + Environment.NewLine +
                $"MapCount:   { MapCount }" + Environment.NewLine +
                $"VolumesPerMap:   { VolumesPerMap }" + Environment.NewLine +
                $"Volumes:   { volumeString } " + Environment.NewLine;

            return result;
        }

        private string _firstName;


        private string _middleName;


        private string _lastName;

        private Gender _gender;

        private DateTime _birthday;

        private DateTime _surgeryDate;

        private string _implantTypeName;

        private string _implantSerial;

        private int _mapCount;

        private int _volumesPerMap;

        private byte[] _volumes;

        private Guid _patientId;

        private string _title;
    }
}
