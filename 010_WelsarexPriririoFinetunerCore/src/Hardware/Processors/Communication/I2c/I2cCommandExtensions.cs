/*
 * Builds and inspects ordered lists of I2C commands. Callers append writes, sleeps and reads in
 * sequence, and a read with repeated start clears the stop condition of the write just before it,
 * so the order of the Add calls matters. AsString joins the commands' text forms one per line, and
 * GetFirstException reports the first failure in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c
{
	public static class I2cCommandExtensions
	{
		public static string AsString(this IEnumerable<I2cCommandBase> commands)
		{
			var builder = new StringBuilder();
			// An array input is used as is; any other sequence is enumerated once into a new
			// array.
			var commandsArray = commands as I2cCommandBase[] ?? commands.ToArray();
			var commandsArrayLength = commandsArray.Length;
			for (var index = 0; index < commandsArrayLength; index++)
			{
				builder.Append(commandsArray[index]);
				// Breaks go only between entries, so three commands give two line breaks and no
				// trailing newline.
				if (index < commandsArrayLength-1) builder.AppendLine();
			}
			return builder.ToString();
		}

		public static I2cCommandWrite AddWrite(this IList<I2cCommandBase> commands, byte address, params byte[] data)
		{
			if (data.Length == 0) throw new ArgumentException("Read/Write command does not make sense");
			var command = new I2cCommandWrite{Address = address, Data = data};
			commands.Add(command);
			return command;
		}

		public static void AddSleep(this IList<I2cCommandBase> commands, byte address, int millisecondsTimeout)
		{
			var command = new I2cCommandSleep{Address = address, MillisecondsTimeout = millisecondsTimeout};
			commands.Add(command);
		}

		public static I2cCommandRead AddRead(this IList<I2cCommandBase> commands, byte address, int count, bool repeatedStartCondition = false)
		{
			if (repeatedStartCondition)
			{
				// Only the very last command qualifies; if a sleep or read sits between the write
				// and this read, the call throws before anything is added.
				var previousWriteCommand = commands.LastOrDefault() as I2cCommandWrite;
				if (previousWriteCommand == null) throw new ArgumentException("Cannot use repeated start condition without a preceding write command");
				previousWriteCommand.StopCondition = false;
			}
			var command = new I2cCommandRead {Address = address, Count = count};
			commands.Add(command);
			return command;
		}

		public static Exception GetFirstException(this IEnumerable<I2cCommandBase> commands)
		{
			// Yields null for a null sequence or when no command carries an exception.
			return commands?.FirstOrDefault(il => il.InnerException != null)?.InnerException;
		}
	}
}
