/*
 * Maps a Side to a ProcessorSide for Left and Right only; None, Both and Undefined throw
 * InvalidCastException, and any other value throws ArgumentOutOfRangeException.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common
{
	public static class SideExtensions
	{
		public static ProcessorSide ToProcessorSide(this Side side)
		{
			switch (side)
			{
				case Side.Left:
					return ProcessorSide.Left;
				case Side.Right:
					return ProcessorSide.Right;
				case Side.None:
				case Side.Both:
				case Side.Undefined:
					throw new InvalidCastException("Cannot convert " + typeof(Side).FullName + " to " + typeof(ProcessorSide).FullName);
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
