/*
 * Converts a ProcessorSide back to Side for Left and Right; any other value, including one outside
 * the enum, throws ArgumentOutOfRangeException naming the parameter.
 */
using System;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Data
{
	public static class ProcessorSideExtensions
	{
		public static Side ToSide(this ProcessorSide side)
		{
			switch (side)
			{
				case ProcessorSide.Left:
					return Side.Left;
				case ProcessorSide.Right:
					return Side.Right;
			}

			throw new ArgumentOutOfRangeException(nameof(side), side, null);
		}
	}
}
