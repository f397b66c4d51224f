/*
 * Runs a sequence of generic I2C commands over the wireless relay by turning them into Wi2c master
 * command packets and handing each batch to the injected IWi2cCommandExecutor. Execute splits the
 * sequence at sleep commands: the commands gathered so far go out as one batch through DoExecute,
 * then the thread waits for the sleep's timeout unless cancellation is signalled. DoExecute builds
 * a separate run of packets for each read and write and sends all runs in a single executor call.
 * On success it writes success flags and received data back onto the original command objects. Any
 * failure ends the sequence with false.
 */
namespace Welsarex.Priririo.Finetuner.Core.Hardware.WirelessRelay.Communication.Packets.Wi2c
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    using Welsarex.Core;
    using Welsarex.Priririo.Finetuner.Core.Common;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication;
    using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Communication.I2c;

    public class Wi2cSequenceExecutor : Service, II2cSequenceExecutor, IProcessorI2c
    {
        private readonly IWi2cCommandExecutor wi2CCommandExecutor;

        /// <summary>
        /// Initializes a new instance of the <see cref="Wi2cSequenceExecutor"/> class.
        /// </summary>
        public Wi2cSequenceExecutor(IWi2cCommandExecutor wi2cCommandExecutor)
        {
            this.wi2CCommandExecutor = wi2cCommandExecutor ?? throw new ArgumentNullException(nameof(wi2cCommandExecutor));
        }

        /// <inheritdoc />
        public bool ExecuteProcessorI2C(IEnumerable<I2cCommandBase> commands, CancellationToken cancellationToken = default)
        {
            return this.Execute(commands, cancellationToken);
        }

        /// <summary>
        /// Returns true only when every batch and every sleep completed. Commands in batches that
        /// finished before a failure keep their success flags.
        /// </summary>
        public bool Execute(IEnumerable<I2cCommandBase> commands, CancellationToken cancellationToken = default)
        {
            try
            {
                PortableLogger.Instance.Debug(GetType().Name, "I2C através do Relay 2.4");
                var i2CCommands = new List<I2cCommandBase>();
                foreach (var command in commands)
                {
                    // Sleeps act as batch boundaries, so commands queued before a delay are
                    // executed before the wait starts.
                    var commandSleep = command as I2cCommandSleep;
                    if (commandSleep != null)
                    {
                        if (i2CCommands.Count > 0)
                        {
                                this.DoExecute(i2CCommands, cancellationToken);
                        }

                        i2CCommands.Clear();
                        // WaitAny returns 0 only when the cancellation handle is signalled; a
                        // timeout returns WaitHandle.WaitTimeout and the loop continues. With the
                        // default token the handle is never signalled, so the full timeout
                        // elapses.
                        if (WaitHandle.WaitAny(
                                new[]
                                    {
                                        cancellationToken.WaitHandle,
                                    },
                                commandSleep.MillisecondsTimeout) == 0)
                        {
                            commandSleep.InnerException = new OperationCanceledException();
                            throw new OperationCanceledException();
                        }

                        commandSleep.SuccessfullyExecuted = true;
                        continue;
                    }

                    i2CCommands.Add(command);
                }

                // Sends the commands after the last sleep, or the whole sequence when there was no
                // sleep.
                if (i2CCommands.Count > 0)
                {
                        this.DoExecute(i2CCommands, cancellationToken);
                }
            }
            catch (Exception exc)
            {
                // Every exception, cancellation included, is logged and turned into a false result
                // instead of being rethrown.
                PortableLogger.Instance.Debug(GetType().Name, "Failed to exec I2C: " + exc.Message + exc.StackTrace);

                return false;
            }

            return true;
        }

        private void DoExecute(
            IEnumerable<I2cCommandBase> commands,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // Each generic command gets its own packet list, so the code chaining in AddWrite
                // and AddRead only links packets that belong to the same command.
                var commandsForExecution = new List<Wi2cSequenceExecutor.CommandSequence>();
                foreach (var command in commands)
                {
                    {
                         if (command is I2cCommandWrite write)
                        {
                            commandsForExecution.Add(new CommandSequence(command));
                            AddWriteCommands(commandsForExecution.Last().Wi2cCommands, write, cancellationToken);
                            continue;
                        }

                        if (command is I2cCommandRead read)
                        {
                            commandsForExecution.Add(new CommandSequence(command));
                            AddRead(commandsForExecution.Last().Wi2cCommands, read, cancellationToken);
                            continue;
                        }

                        // Anything other than a read or a write fails the whole batch through the
                        // catch below. Sleeps never reach this point because Execute removes them.
                        throw new NotSupportedException();
                    }
                }

                // The packet lists are joined in command order, so the executor receives every
                // command's packets back to back in one call.
                var commandsToExec = new List<Wi2cMasterCommand>();
                foreach (var sequence in commandsForExecution)
                {
                    commandsToExec.AddRange(sequence.Wi2cCommands);
                }

                // Success flags and read data are set only when the executor reports success; a
                // false return leaves the commands unmarked and fails the batch.
                if (this.wi2CCommandExecutor.Execute(commandsToExec, cancellationToken))
                {
                    foreach (var sequence in commandsForExecution)
                    {
                        var executedCommand = sequence.Command;

                        if (executedCommand is I2cCommandWrite write)
                        {
                            write.SuccessfullyExecuted = true;
                            continue;
                        }

                        if (executedCommand is I2cCommandRead read)
                        {
                            // The read data is rebuilt by joining the acknowledgement DataBytes of
                            // each packet, in the order the packets were created.
                            var list = new List<byte>(read.Count);
                            foreach (var wi2CCommand in sequence.Wi2cCommands)
                            {
                                list.AddRange(wi2CCommand.AcknowledgementPacket.DataBytes);
                            }

                            read.ReceivedData = list.ToArray();
                            read.SuccessfullyExecuted = true;
                        }
                    }
                }
                else
                {
                    throw new InvalidOperationException("Wi2c command batch was not executed.");
                }
            }
            catch (Exception inner)
            {
                // Every command in the batch gets the same exception, including commands whose
                // packets were never built, before it is rethrown for Execute to log.
                foreach (var command in commands)
                {
                    command.InnerException = inner;
                }

                throw;
            }
        }

        private static void AddWriteCommands(
            IList<Wi2cMasterCommand> wi2CCommands,
            I2cCommandWrite command,
            CancellationToken cancellationToken = default)
        {
            // Each slice becomes one transmitter packet through AddWrite.
            var array = command.Data.Slices(12, false).ToArray();
            foreach (var data in array)
            {
                wi2CCommands.AddWrite(command.Address, data);
            }
        }

        private static void AddRead(
            IList<Wi2cMasterCommand> wi2CCommands,
            I2cCommandRead command,
            CancellationToken cancellationToken = default)
        {
            // The zero-filled array only supplies lengths: each slice's length becomes one
            // receiver packet's read count. The slice size is 13 because that is the most one
            // receiver packet can request.
            var array = new byte[command.Count].Slices(Wi2cMasterReceiverCommandPacket.MaximumNumberOfBytesToRead, false).ToArray();
            foreach (var bytes in array)
            {
                wi2CCommands.AddRead(command.Address, bytes.Length);
            }
        }

        /// <summary>
        /// Helper class for collecting I2C commands
        /// </summary>
        private class CommandSequence
        {
            /// <summary>
            /// Table with <see cref="Wi2cMasterCommand"/>
            /// </summary>
            private readonly List<Wi2cMasterCommand> wi2cCommands = new List<Wi2cMasterCommand>();

            /// <summary>
            /// Initializes a new instance of the <see cref="CommandSequence"/> class.
            /// </summary>
            /// <param name="command">An I2C Command</param>
            public CommandSequence(I2cCommandBase command)
            {
                this.Command = command;
            }

            /// <summary>
            /// Gets an <see cref="I2cCommandBase"/>
            /// </summary>
            public I2cCommandBase Command { get; }

            /// <summary>
            /// Gets table with <see cref="Wi2cMasterCommand"/>
            /// </summary>
            public List<Wi2cMasterCommand> Wi2cCommands => this.wi2cCommands;
        }
    }
}
