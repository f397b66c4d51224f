using System;
using Dradedor.Core.Hardware.Contracts.Patients;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
	using HardwareIt = HardwareExtractor;

	/// <summary>
	/// Helper taking care of creating a ProcessorPatientInformation
	/// </summary>
	internal static class PatientInformation
	{

		/// <summary>
		/// Creates the processor patient information from a patient.
		/// </summary>
		/// <returns>The processor patient information.</returns>
		public static IProcessorPatientInformation CreateFrom(this Patient _patient)
		{
			// Every nested member of the patient must be set; a missing implant information or
			// hardware description throws a NullReferenceException.
			return new ProcessorPatientInformation
			{
				Id = _patient.Identity,
				FirstName = _patient.FirstName,
				LastName = _patient.LastName,
				EarSide = _patient.EarSide,
				SurgeryDate = _patient.ImplantInformation.SurgeryDate,
				ImplantSerial = _patient.HardwareDescription.Implant.ProductSerialNumber,
				ImplantType = HardwareIt.FromCore(_patient.HardwareDescription.Implant.Type)
			};
		}
	}
}
