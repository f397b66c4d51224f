/*
 * Groups a patient's medical details: an Etiology value, an optional user-specified etiology text,
 * and a nullable deafness onset date. None of them is validated here, unlike the checks in
 * Patient.
 */
using System;
using Dradedor.Legacy.Core.Hardware.Contracts.Connectivity.I2c;
using Dradedor.Legacy.Core.Utility.Common;
using Dradedor.Legacy.Core.Utility.Common.Crypto;
using Dradedor.Legacy.Core.CommonTypes;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Patients
{
    public class MedicalInformation
    {
        public MedicalInformation( 
            Etiology etiology, 
            Optional<String> etiologyUserSpecified,
            DateTime? deafnessOnsetDate )
        {
            Etiology = etiology;
            EtiologyUserSpecified = etiologyUserSpecified;
            DeafnessOnsetDate = deafnessOnsetDate;
        }

        /// <summary>
        /// Nullable, so readers must check HasValue before using the date.
        /// </summary>
        public DateTime? DeafnessOnsetDate { get; }
        public Etiology Etiology { get; }
        public Optional<String> EtiologyUserSpecified { get; }
    }
}
