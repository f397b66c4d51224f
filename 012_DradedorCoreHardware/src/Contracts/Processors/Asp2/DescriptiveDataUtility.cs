/*
 * Static helpers that read a processor's header and patient data images. Both header helpers parse
 * the image with the verification key store and return null when the header says the processor is
 * not programmed. GetInformationForPatientData returns where the patient block sits in the image
 * and how to treat it. GetPatientInformation parses a patient image with both key stores and
 * combines its implant details with the caller's processor details into a Patient.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Contracts.Patients;
using Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData;
using Dradedor.Core.Utility.Common.KeyManagement;

namespace Dradedor.Core.Hardware.Contracts.Processors.Asp2
{
    public static class DescriptiveDataUtility
    {
        public static DateTime? GetDataCreationTimestamp(
            byte[] headerDataImage,
            IAsymmetricKeyStore verificationKeyStore)
        {
            var headerData = HeaderDataGroup.CreateFromImage(headerDataImage, verificationKeyStore);

            if (!headerData.IsProcessorProgrammed())
            {
                return null;
            }

            return headerData.GetCreationTimestamp();
        }

        /// <summary>
        /// The tuple holds, in order: the patient block offset, the patient block size, the coil
        /// type, and whether the patient data is encrypted.
        /// </summary>
        public static (int, int, ProcessorCoilType, bool)? GetInformationForPatientData(
            byte[] headerDataImage,
            IAsymmetricKeyStore verificationKeyStore)
        {
            var headerData = HeaderDataGroup.CreateFromImage(headerDataImage, verificationKeyStore);

            if (!headerData.IsProcessorProgrammed())
            {
                return null;
            }

            return (
                headerData.PatientDataBlock.Offset,
                headerData.PatientDataBlock.Size,
                headerData.IsDCoilTDataPresent() ? ProcessorCoilType.DCoilT : ProcessorCoilType.DCoilR,
                headerData.IsPatientDataEncrypted());
        }

        public static Patient GetPatientInformation(
            byte[] patientDataImage,
            ProcessorType processorType,
            int processorSerialNumber,
            ProcessorCoilType processorCoilType,
            bool isPatientBilateral,
            IAsymmetricKeyStore verificationKeyStore,
            IKeyStore encryptionKeyStore)
        {
            var patientData = PatientDataGroup.CreateFromImage(
                patientDataImage,
                verificationKeyStore,
                encryptionKeyStore);

            // The processor fields come from the caller and the implant and electrode fields come
            // from the patient image. The serial number is passed as its decimal string.
            var hardwareDescription = new HardwareDescription(
                processorType,
                processorSerialNumber.ToString(),
                processorCoilType,
                patientData.ImplantType,
                patientData.ImplantSerialNumber,
                patientData.ElectrodeArrayType);

            return patientData.CreatePatient(isPatientBilateral, hardwareDescription);
        }
    }
}
