/*
 * Copies patient details from the backend decryption DTO into the core library's
 * ProcessorPatientInformation, field by field. Id, names, surgery date and implant serial pass
 * through unchanged, while ear side and implant type go through their own converters. A null
 * argument throws NullReferenceException on the first property read.
 */
using CoreDataDecryption = Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data;
using BackendDataDecryption = Welsarex.Asgard.Backend.Models.DTO.DataDecryption;

namespace Finetuner.Models
{
    internal static class ProcessorPatientInformationConverter
    {
        public static CoreDataDecryption.ProcessorPatientInformation ToFineTunerCoreProcessorPatientInformation(BackendDataDecryption.ProcessorPatientInformation patientInformation)
        {
            return new CoreDataDecryption.ProcessorPatientInformation
            {
                Id = patientInformation.Id,
                FirstName = patientInformation.FirstName,
                LastName = patientInformation.LastName,
                SurgeryDate = patientInformation.SurgeryDate,
                EarSide = EarSideConverter.ToDradedorCoreEarSide(patientInformation.EarSide),
                ImplantSerial = patientInformation.ImplantSerial,
                ImplantType = ImplantTypeConverter.ToFineTuneCoreImplantType(patientInformation.ImplantType)
            };
        }
    }
}
