/*
 * Command that runs a fixed Action and consults an optional predicate on whether it may run. Both
 * the action and the predicate ignore the command parameter.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Model
{
    public class RelayCommand : IRelayCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;
        /// <summary>
        /// Backing event, raised only by RaiseCanExecuteChanged, so listeners re-query CanExecute
        /// only when a caller asks.
        /// </summary>
        private event EventHandler CanExecuteChangedInternal;

        public event EventHandler CanExecuteChanged
        {
            add { CanExecuteChangedInternal += value; }
            remove { CanExecuteChangedInternal -= value; }
        }

        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // A null action is rejected here, at construction, rather than when the command
            // executes.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public virtual bool CanExecute(object parameter)
        {
            if (_canExecute != null)
            {
                return _canExecute();
            }

            // Without a predicate, the command is always enabled.
            return true;
        }

        public virtual void Execute(object parameter)
        {
            _execute();
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChangedInternal?.Invoke(this, new EventArgs());
        }
    }
}
