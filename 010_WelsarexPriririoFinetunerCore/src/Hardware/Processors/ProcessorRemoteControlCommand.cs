using System.Threading;
using System.Threading.Tasks;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.RemoteControl;
using JetBrains.Annotations;

namespace Welsarex.Priririo.Finetuner.Core.Hardware.Processors
{
	/// <summary>
	/// Command for invoking a remote-control command on a processor.
	/// </summary>
	public class ProcessorRemoteControlCommand : IProcessorRemoteControlCommand
	{
		/// <summary>
		/// Every execution is forwarded to this controller; the constructor guarantees it is never
		/// null.
		/// </summary>
		protected readonly IProcessorRemoteController ProcessorRemoteController;
		/// <summary>
		/// Time out in milliseconds used by the untyped overload; callers needing a different limit
		/// must use the typed overload.
		/// </summary>
		private const int DefaultTimeOutForCommandExecution = 1000;

		/// <summary>
		/// Creates a new ProcessorRemoteControlCommand.
		/// </summary>
		/// <param name="processorRemoteController">Processor remote controller for invoking processor commands. Must be non-null.</param>
		public ProcessorRemoteControlCommand(
			[NotNull] IProcessorRemoteController processorRemoteController)
		{
			// Rejecting null here means later calls never need to check the controller.
			ProcessorRemoteController = processorRemoteController ??
				throw new System.ArgumentNullException(nameof(processorRemoteController));
		}

		/// <summary>
		/// Executes the processor remote control command with default command execution time out
		/// (<see cref="DefaultTimeOutForCommandExecution"/>).
		/// </summary>
		/// <param name="parameter">
		/// Remote control command object. Must be a <see cref="RemoteControlCommandBase"/>.
		/// </param>
		/// <param name="cancellationToken"></param>
		/// <exception cref="System.ArgumentException">
		/// The parameter object is not a <see cref="RemoteControlCommandBase"/>.
		/// </exception>
		/// <exception cref="ProcessorCommandExecutionFailedException">
		/// Processor command execution failed.
		/// </exception>
		/// <exception cref="ProcessorCommunicationFailedException">
		/// Communication with processor failed.
		/// </exception>
		/// <exception cref="ProcessorTimeoutException">
		/// Processor did not respond within the given time frame.
		/// </exception>
		public Task ExecuteAsync(
			object parameter = null,
			CancellationToken cancellationToken = default
			)
		{
			// A null parameter also fails this check, so the default argument of null always
			// throws ArgumentException rather than passing null on.
			if ((parameter is RemoteControlCommandBase) == false)
				throw new System.ArgumentException(string.Format(Resources.ArgumentInvalid, typeof(RemoteControlCommandBase)));
			//@formatter:off
			return ExecuteAsync(
				(RemoteControlCommandBase)parameter,
				DefaultTimeOutForCommandExecution,
				cancellationToken);
			//@formatter:on
		}

		/// <summary>
		/// Executes the processor remote control command.
		/// </summary>
		/// <param name="command">Processor remote control command. Must be non-null.</param>
		/// <param name="timeout">
		/// Command execution time out in ms. The time out shall be larger than zero.
		/// </param>
		/// <param name="cancellationToken"></param>
		/// <exception cref="ProcessorCommandExecutionFailedException">
		/// Processor command execution failed.
		/// </exception>
		/// <exception cref="ProcessorCommunicationFailedException">
		/// Communication with processor failed.
		/// </exception>
		/// <exception cref="ProcessorTimeoutException">
		/// Processor did not respond within the given time frame.
		/// </exception>
		public Task ExecuteAsync(
			RemoteControlCommandBase command,
			int timeout,
			CancellationToken cancellationToken = default
			)
		{
			// No check that timeout is larger than zero and no null check on command; both reach
			// the controller unchanged, so any validation and the documented exceptions come from
			// it.
			return ProcessorRemoteController.ExecuteCommand(command, timeout, cancellationToken);
		}
	}
}
