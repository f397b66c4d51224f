/*
 * Argument checks for patient data; each method throws on the first broken rule and returns
 * silently when all rules hold.
 */
using System;
using System.Linq;
using Dradedor.Core.Fitting.Contracts.ElectrodeChannels;
using Dradedor.Core.Fitting.HardwareDescriptions;
using Dradedor.Core.Hardware.Contracts.Patients;

namespace Dradedor.Core.Hardware.Constraints
{
	internal static class PatientConstraints
	{
		public static void ValidateIdentifiers(Guid identity, string firstName, string lastName)
		{
			if(identity.Equals(Guid.Empty))
			{
				throw new ArgumentException("Identity not provided for the patient.");
			}

			// IsNullOrEmpty lets a whitespace-only name such as " " pass.
			if(string.IsNullOrEmpty(firstName))
			{
				throw new ArgumentException("First name not provided for the patient.");
			}

			if(string.IsNullOrEmpty(lastName))
			{
				throw new ArgumentException("Last name not provided for the patient.");
			}
		}

		public static void ValidateBirthDate(DateTime birthDate)
		{
			// The upper bound uses local time plus seven days and is exclusive, so a birth date
			// exactly seven days from now already fails.
			var latestAcceptableDate = DateTime.Now + (new TimeSpan(7, 0, 0, 0)); // Current time  + 7 days
			if(birthDate.Year < 1900 || birthDate >= latestAcceptableDate)
			{
				throw new ArgumentOutOfRangeException(nameof(birthDate), birthDate, "Birth date of the patient is too early or far away in the future.");
			}
		}

		public static void ValidateImplantInformation(ImplantInformation implantInformation,
			ElectrodeArrayDescription electrodeArrayDescription, DateTime birthDate)
		{
			// An empty list skips the index check below, where Max would throw on no elements.
			if(implantInformation.DisabledElectrodeChannels.Count > electrodeArrayDescription.NumberOfElectrodeChannels)
			{
				throw new ArgumentException($"Number of disabled electrode channels ({implantInformation.DisabledElectrodeChannels.Count}) " +
				                            $"exceeds the total number of electrode channels for '{electrodeArrayDescription.Type}'.");
			}

			if(implantInformation.DisabledElectrodeChannels.Count > 0)
			{
				var maxIndex = implantInformation.DisabledElectrodeChannels.Max(ch => ch.Index);
				// Indices are zero-based: with 12 channels the largest accepted index is 11.
				if(maxIndex >= electrodeArrayDescription.NumberOfElectrodeChannels)
				{
					throw new ArgumentException($"Invalid index ({maxIndex}) in disabled electrode channels.");
				}
			}

			// Only the date parts are compared, so surgery on the birth day itself passes.
			if(implantInformation.SurgeryDate.Date < birthDate.Date)
			{
				throw new ArgumentException($"Surgery date ({implantInformation.SurgeryDate.Date}) " +
				                            $"cannot be earlier than birth date ({birthDate.Date}) of the patient.");
			}
		}
	}
}
