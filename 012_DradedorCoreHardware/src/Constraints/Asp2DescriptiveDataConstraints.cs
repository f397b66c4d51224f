using System;
using System.Collections.Generic;
using System.Linq;
using Dradedor.Core.Hardware.Processors.Asp2.DescriptiveData;

namespace Dradedor.Core.Hardware.Constraints
{
	/// <summary>
	/// 	Provides data contract validation methods for ASP2 processors'  descriptive data.
	/// </summary>
	internal static class Asp2DescriptiveDataConstraints
	{
		/// <summary>
		/// 	Validates the existence of non-empty data blocks for both the ASM configuration and fitting data.
		/// </summary>
		/// <param name="patientData">The patient data.</param>
		/// <param name="configurationData">The configuration data.</param>
		/// <param name="fittingData">The fitting data.</param>
		/// <exception cref="System.ArgumentException">
		/// 	If any validation fails, this exception is thrown.
		/// </exception>
		public static void ValidateNonEmptyBlocks(DataBlockInfo patientData, DataBlockInfo configurationData, IReadOnlyList<DataBlockInfo> fittingData)
		{
			// A size of zero or less counts as missing. Any of these blocks throws
			// ArgumentException.
			if(patientData.Size <= 0)
			{
				throw new ArgumentException("Patient data must be present in the descriptive data section.");
			}

			if(configurationData.Size <= 0)
			{
				throw new ArgumentException("Configuration data must be present in the descriptive data section.");
			}

			// All() is true for an empty list, so an empty fittingData also throws.
			if(fittingData.All(fd => fd.Size <= 0))
			{
				throw new ArgumentException("At least one fitting data must be present in the descriptive data section.");
			}
		}

		/// <summary>
		/// 	Validates the data blocks for fitting data parameters in version 1 format.
		/// </summary>
		/// <param name="fittingData">The fitting data.</param>
		/// <param name="asmConfigurationData">The asm configuration data.</param>
		/// <exception cref="System.ArgumentException">
		/// 	If any validation fails, this exception is thrown.
		/// </exception>
		public static void ValidateNonEmptyBlocksV1(IReadOnlyList<DataBlockInfo> fittingData, IReadOnlyList<DataBlockInfo> asmConfigurationData)
		{
			// Exactly four slots are checked. Both lists must hold at least four entries, or
			// indexing throws ArgumentOutOfRangeException. Each non-empty fitting slot needs a
			// non-empty ASM configuration in the same slot, but an empty fitting slot may have
			// either.
			for(var i = 0; i < 4; i++)
			{
				if(fittingData[i].Size > 0 && asmConfigurationData[i].Size <= 0)
				{
					throw new ArgumentException($"Matching ASM configuration data could not be found for fitting data (index: {i}) in the descriptive data section (version 1).");
				}
			}
		}

		/// <summary>
		/// 	Validates the existence of data blocks for program data parameters in version 2 format.
		/// </summary>
		/// <param name="programData">The program data.</param>
		/// <param name="asmConfigurationData">The asm configuration data.</param>
		/// <exception cref="System.ArgumentException">
		/// 	If any validation fails, this exception is thrown.
		/// </exception>
		public static void ValidateNonEmptyBlocksV2(IReadOnlyList<DataBlockInfo> programData, IReadOnlyList<DataBlockInfo> asmConfigurationData)
		{
			// Same four-slot pairing rule as version 1, applied to program data. Lists shorter
			// than four throw on indexing.
			for(var i = 0; i < 4; i++)
			{
				if(programData[i].Size > 0 && asmConfigurationData[i].Size <= 0)
				{
					throw new ArgumentException($"Matching ASM configuration data could not be found for program data (index: {i}) in the descriptive data section (version 2).");
				}
			}
		}
	}
}
