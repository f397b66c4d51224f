/*
 * Immutable patient record that validates its inputs before storing any of them: a non-empty
 * identity, non-empty first and last names, a birth date from 1900 on and at least seven days in
 * the past, an electrode channel count equal to the electrode array's in the hardware description,
 * and a surgery date not before the birth date. Any failing check throws, so no partly built
 * patient exists; title, middle name and contralateral hearing aid are Optional.
 */
using System;
using Dradedor.Legacy.Core.Fitting.Contracts;
using Dradedor.Legacy.Core.Fitting.HardwareDescriptions;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Patients
{
    public class Patient
    {

        public Patient(Guid identity, HardwareDescription hardwareDescription, 
                        Optional<String> title, String firstName, Optional<String> middleName, String lastName,  DateTime birthDate,
                        Gender gender, EarSide earSide, bool isBilateral, ImplantInformation implantInformation,
                        ProcessorCoilMagnetInformation processorCoilMagnetInformation, MedicalInformation medicalInformation,
                        Optional<HearingAidInformation> contralateralHearingAidInformation, ProductInformation lastModifiedBy,
                        DateTime creationTime, DateTime lastModificationTime )
        {

            // Guid.Empty, which is also default(Guid), is rejected, so callers must supply a
            // generated identity.
            if (identity.Equals(Guid.Empty))
            {
                throw new ArgumentException("Identity not provided for the patient!");
            }

            // Rejects null and empty strings only; a name made of spaces such as " " passes.
            if (String.IsNullOrEmpty(firstName))
            {
                throw new ArgumentException("First name not provided for the patient!");
            }

            if (String.IsNullOrEmpty(lastName))
            {
                throw new ArgumentException("Last name not provided for the patient!");
            }

            // The cutoff keeps the local time of day: at 10:00 on day 10 it is 10:00 on day 3, so
            // a birth date of day 3 at midnight passes while day 3 at 10:00 or later throws.
            var dateLimit = DateTime.Now - new TimeSpan(7, 0, 0, 0);

            // The year test rejects, for example, 31 December 1899.
            if ((birthDate.Year < 1900) || (birthDate >= dateLimit))
            {
                throw new ArgumentOutOfRangeException("birthDate", "Birth date of the patient is too early or far away in the future!");
            }

            // Both implantInformation and hardwareDescription are dereferenced here, so null for
            // either throws NullReferenceException; 12 channels against an array describing 16
            // throws ArgumentOutOfRangeException.
            if (implantInformation.ElectrodeChannels.Count != hardwareDescription.ElectrodeArray.NumberOfElectrodeChannels)
            {
                throw new ArgumentOutOfRangeException("implantInformation", String.Format("Number of electrode channels ({0}) do not match the description of the electrode array '{1}'!", implantInformation.ElectrodeChannels.Count, hardwareDescription.ElectrodeArray.Type));
            }

            // Only date parts are compared, so a surgery on the birth day itself is allowed.
            if (implantInformation.SurgeryDate.Date < birthDate.Date)
            {
                throw new ArgumentOutOfRangeException("birthDate", "Surgery date is earlier than birth date of the patient!");
            }

            // Properties are assigned only after every check above has passed.
            Identity = identity;
            HardwareDescription = hardwareDescription;
            Title = title;
            FirstName = firstName;
            MiddleName = middleName;
            LastName = lastName;
            BirthDate = birthDate;
            Gender = gender;
            EarSide = earSide;
            IsBilateral = isBilateral;
            ImplantInformation = implantInformation;
            ProcessorCoilMagnetInformation = processorCoilMagnetInformation;
            MedicalInformation = medicalInformation;
            ContralateralHearingAidInformation = contralateralHearingAidInformation;
            LastModifiedBy = lastModifiedBy;
            CreationTime = creationTime;
            LastModificationTime = lastModificationTime;
        }


        public Guid Identity { get; }
        public HardwareDescription HardwareDescription { get; }
        public Optional<String> Title { get; }
        public String FirstName { get; }
        public Optional<String> MiddleName { get; }
        public String LastName { get; }
        public DateTime BirthDate { get; }
        public Gender Gender { get; }
        public EarSide EarSide { get; }
        public bool IsBilateral { get; }
        public ImplantInformation ImplantInformation { get; }
        public ProcessorCoilMagnetInformation ProcessorCoilMagnetInformation { get; }
        public MedicalInformation MedicalInformation { get; }
        public Optional<HearingAidInformation> ContralateralHearingAidInformation { get; }
        public ProductInformation LastModifiedBy { get; }
        public DateTime CreationTime { get; }
        public DateTime LastModificationTime { get; }
    }
}
