/*
 * Guard methods that throw ArgumentException when a configuration does not belong to the processor
 * or patient it is about to be used with, and return silently otherwise.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Configurations;
using Dradedor.Core.Hardware.Contracts.Patients;

namespace Dradedor.Core.Hardware.Constraints
{
	internal static class ConfigurationConstraints
	{
		public static void ValidateProcessorType(Configuration configuration, ProcessorType processorType)
		{
			if(configuration.HardwareDescription.Processor.Type != processorType)
			{
				throw new ArgumentException(
					$"Processor description within the configuration ({configuration.HardwareDescription.Processor.Type}) " +
					$"does not match the processor ({processorType}).");
			}
		}

		public static void ValidateAssociatedPatient(Configuration configuration, Patient patient)
		{
			// Identity is compared before hardware, so a configuration for another patient reports
			// the identity mismatch even when the hardware also differs; both checks rely on the
			// types' own Equals.
			if(!configuration.PatientIdentity.Equals(patient.Identity))
			{
				throw new ArgumentException("Patient identifier within the configuration does not match the given patient's identifier.");
			}

			if(!configuration.HardwareDescription.Equals(patient.HardwareDescription))
			{
				throw new ArgumentException($"Hardware descriptions for the configuration and the patient are different.");
			}
		}
	}
}
