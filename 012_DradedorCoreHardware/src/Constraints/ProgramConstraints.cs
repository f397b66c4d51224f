/*
 * Throws ArgumentException when a program's recorded processor type differs from the actual
 * processor, naming both types in the message.
 */
using System;
using Dradedor.Core.CommonTypes;
using Dradedor.Core.Fitting.Contracts.Configurations.Programs;

namespace Dradedor.Core.Hardware.Constraints
{
    internal static class ProgramConstraints
    {
		public static void ValidateProcessorType(Program program, ProcessorType processorType)
		{
			if(program.HardwareDescription.Processor.Type != processorType)
			{
				throw new ArgumentException(
					$"Processor description within the program ({program.HardwareDescription.Processor.Type}) " +
					$"does not match the actual processor ({processorType}).");
			}
		}
	}
}
