namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
	using System.Collections.Generic;
	using System.Threading;

	/// <summary>
	/// Runs a batch of Wi2c commands. The result is true only if the link held and every command
	/// succeeded.
	/// </summary>
	public interface IWi2cCommandExecutor
	{
		// False in case of communication error or one command fails
		// True in case of no communication error and all commands are successful
		bool Execute(IEnumerable<Wi2cMasterCommand> wi2cCommands,
		             CancellationToken cancellationToken = default(CancellationToken));
	}
}
