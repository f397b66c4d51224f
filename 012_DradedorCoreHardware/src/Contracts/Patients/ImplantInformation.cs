/*
 * Immutable record of an implant's surgery date and its disabled electrode channels, which Patient
 * checks against the electrode array and birth date through PatientConstraints.
 */
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradedor.Core.Hardware.Contracts.Patients
{
    public class ImplantInformation
    {
        public ImplantInformation(DateTime surgeryDate, IReadOnlyCollection<DisabledElectrodeChannel> disabledElectrodeChannels)
        {
            SurgeryDate = surgeryDate;
            // ToArray takes a snapshot, so later changes to the caller's collection don't show
            // here; a null collection throws.
            DisabledElectrodeChannels = disabledElectrodeChannels.ToArray();
        }

        public DateTime SurgeryDate { get; }
        public IReadOnlyCollection<DisabledElectrodeChannel> DisabledElectrodeChannels { get; }
    }
}
