/*
 * Holds an implant's surgery date and electrode channels, which Patient checks against the
 * hardware description and the birth date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Legacy.Core.Fitting.Contracts.ElectrodeChannels;

namespace Dradedor.Legacy.Core.Hardware.Contracts.Patients
{
    public class ImplantInformation
    {
        public ImplantInformation(DateTime surgeryDate, IReadOnlyCollection<ElectrodeChannel> electrodeChannels)
        {
            SurgeryDate = surgeryDate;
            // ToArray takes a snapshot, so later changes to the passed collection do not affect
            // this object.
            ElectrodeChannels = electrodeChannels.ToArray();
        }

        public DateTime SurgeryDate { get; }
        public IReadOnlyCollection<ElectrodeChannel> ElectrodeChannels { get;  }
    }
}
