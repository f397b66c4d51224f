using System;
using Welsarex.Asgard.Backend.Models.Common;

namespace Welsarex.Asgard.Backend.Models.DTO.DataDecryption
{
    public class DecryptPatientDataRequest
    {
        public byte[] EncryptedPatientData { get; set; }
    }

    /// <summary>
    /// Every field here relates to a single patient, so an instance carries personal data in
    /// readable form.
    /// </summary>
    public class ProcessorPatientInformation
    {
        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime SurgeryDate { get; set; }
        public EarSide EarSide { get; set; }
        public string ImplantSerial { get; set; }
        public ImplantType ImplantType { get; set; }
    }
}
