/*
 * Cloneable data model of patient details held for a processor: an identifier, first and last
 * name, implanted ear side, surgery date, and implant serial and type.
 */
using Dradedor.Core.CommonTypes;
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
    public interface IProcessorPatientInformation : IData, Welsarex.Core.ICloneable<IData>
    {
        Guid Id { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        EarSide EarSide { get; set; }
        DateTime SurgeryDate { get; set; }
        string ImplantSerial { get; set; }
        ImplantType ImplantType { get; set; }
    }
}
