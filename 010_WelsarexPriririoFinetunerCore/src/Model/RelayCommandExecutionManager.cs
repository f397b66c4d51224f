/*
 * Gives a group of relay commands one shared on/off switch. Each created command's CanExecute
 * calls back into IsEnabled, which combines that command's own flag in _commandsTable with the
 * optional global predicate. The enable, disable and disable-except calls flip flags in bulk and
 * raise CanExecuteChanged on each affected command, so listeners re-query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welsarex.Priririo.Finetuner.Core.Model
{
    /// <summary>
    /// Utility class to connect one or more relay commands for central execution (en /-ablement)
    /// </summary>
    public class RelayCommandExecutionManager
    {
        // table to track if commands cfc. are currently enabled
        private readonly Dictionary<IRelayCommand, bool> _commandsTable = new Dictionary<IRelayCommand, bool>();

        // table to clasify commands for reverse lookup purposes
        private readonly Dictionary<Guid, IRelayCommand> _lookupTable = new Dictionary<Guid, IRelayCommand>();

        // optionally provide the ability to set a function that is global for all commands
        private Func<bool> _globalCanExecute;
        public Func<bool> GlobalCanExecute { get => _globalCanExecute; set => _globalCanExecute = value; }

        public RelayCommand CreateCommand(Action execute)
        {
            // The lambda cannot capture command itself, because the variable is not yet assigned
            // inside its own declaration. It looks the command up by this id at call time instead.
            var id = Guid.NewGuid();

            var command = new RelayCommand(execute, () => IsEnabled(_lookupTable[id]));

            _lookupTable[id] = command;
            // New commands start enabled.
            _commandsTable[command] = true;

            return command;
        }

        public RelayCommand<T> CreateCommand<T>(Action<T> execute)
        {
            var id = Guid.NewGuid();

            var command = new RelayCommand<T>(execute, t => IsEnabled(_lookupTable[id]));

            _lookupTable[id] = command;
            _commandsTable[command] = true;

            return command;
        }

        private bool IsEnabled(IRelayCommand cmd)
        {
            if (_commandsTable.TryGetValue(cmd, out var enabled))
            {
                // Example: a true flag with a global predicate returning false gives false.
                // Changing GlobalCanExecute raises no event, so listeners see the change only
                // after the next RaiseCanExecuteChanged.
                return enabled && (_globalCanExecute == null || _globalCanExecute());
            }

            // Only commands created by this manager are registered; passing any other command
            // throws.
            throw new ArgumentOutOfRangeException(nameof(cmd), $"Parameter {nameof(cmd)} was not expected to be null");
        }

        public void DisableAllCommandsExceptSelected(params IRelayCommand[] excludedCommands)
        {
            // Excluded commands keep whatever flag they already had; they are not re-enabled.
            ApplyToCommands(false, _commandsTable.Keys.Except(excludedCommands).ToArray());
        }

        public void EnableCommands()
        {
            ApplyToCommands(true);
        }

        public void DisableCommands()
        {
            ApplyToCommands(false);
        }

        private void ApplyToCommands(bool enable, IRelayCommand[] commands = null)
        {
            var cmds = commands ?? _commandsTable.Keys.ToArray();

            for (var i = 0; i < cmds.Length; i++)
            {
                var curr = cmds[i];
                _commandsTable[curr] = enable;
                curr.RaiseCanExecuteChanged();
            }
        }
    }
}
