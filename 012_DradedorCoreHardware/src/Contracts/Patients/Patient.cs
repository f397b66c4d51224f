/*
 * Immutable patient record that combines identity, personal data, ear side, implant, coil magnet,
 * medical and hearing aid details with the hardware description and audit stamps. The constructor
 * runs three PatientConstraints checks before it sets any property, so a check that throws stops
 * construction. Every other argument, including the optional ones, is stored exactly as passed.
 * Instances cannot be changed afterwards, so an edit means building a new Patient, which runs the
 * checks again.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Constraints;
using Dradedor.Core.Utility.Common;
using System;

namespace Dradedor.Core.Hardware.Contracts.Patients
{
    public class Patient
    {
        public Patient(
            Guid identity,
            HardwareDescription hardwareDescription,
            Optional<string> title,
            string firstName,
            Optional<string> middleName,
            string lastName,
            DateTime birthDate,
            Gender gender,
            EarSide earSide,
            bool isBilateral,
            ImplantInformation implantInformation,
            ProcessorCoilMagnetInformation processorCoilMagnetInformation,
            MedicalInformation medicalInformation,
            Optional<HearingAidInformation> contralateralHearingAidInformation,
            ProductInformation lastModifiedBy,
            DateTime creationTime,
            DateTime lastModificationTime)
        {
            // Identity, first name and last name are checked together; PatientConstraints decides
            // what counts as invalid.
            PatientConstraints.ValidateIdentifiers(identity, firstName, lastName);
            PatientConstraints.ValidateBirthDate(birthDate);
            // The implant details are checked against the electrode array and the birth date,
            // which the previous line has already validated. This line also reads
            // hardwareDescription.ElectrodeArray, so a null hardwareDescription fails here with a
            // NullReferenceException.
            PatientConstraints.ValidateImplantInformation(implantInformation, hardwareDescription.ElectrodeArray, birthDate);

            // Properties are assigned only after all three checks have returned.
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
        public Optional<string> Title { get; }
        public string FirstName { get; }
        public Optional<string> MiddleName { get; }
        public string LastName { get; }
        public DateTime BirthDate { get; }
        public Gender Gender { get; }
        public EarSide EarSide { get; }
        public bool IsBilateral { get; }
        public ImplantInformation ImplantInformation { get; }
        public ProcessorCoilMagnetInformation ProcessorCoilMagnetInformation { get; }
        public MedicalInformation MedicalInformation { get; }
        public Optional<HearingAidInformation> ContralateralHearingAidInformation { get; }
        /// <summary>
        /// Product that last modified the record; it and both timestamps are stored as passed, with
        /// no ordering enforced between CreationTime and LastModificationTime.
        /// </summary>
        public ProductInformation LastModifiedBy { get; }
        public DateTime CreationTime { get; }
        public DateTime LastModificationTime { get; }
    }
}
