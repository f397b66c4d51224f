/*
 * Immutable record of a patient's etiology, an optional free-text etiology and an optional
 * deafness onset date, all stored as given without checks.
 */
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Utility.Common;
using System;

namespace Dradedor.Core.Hardware.Contracts.Patients
{
    public class MedicalInformation
    {
        public MedicalInformation(Etiology etiology, Optional<string> etiologyUserSpecified, DateTime? deafnessOnsetDate)
        {
            Etiology = etiology;
            EtiologyUserSpecified = etiologyUserSpecified;
            DeafnessOnsetDate = deafnessOnsetDate;
        }

        /// <summary>
        /// Null means no onset date was given.
        /// </summary>
        public DateTime? DeafnessOnsetDate { get; }
        public Etiology Etiology { get; }
        public Optional<string> EtiologyUserSpecified { get; }
    }
}
