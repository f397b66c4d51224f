/*
 * Typed variant of RelayCommand whose action and predicate receive the command parameter cast to
 * T.
 */
using System;

namespace Welsarex.Priririo.Finetuner.Core.Model
{
    public class RelayCommand<T> : IRelayCommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;
        private event EventHandler CanExecuteChangedInternal;

        public event EventHandler CanExecuteChanged
        {
            add { CanExecuteChangedInternal += value; }
            remove { CanExecuteChangedInternal -= value; }
        }

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // When a predicate exists, a null parameter means disabled without calling the
            // predicate, which also avoids unboxing null into a value-type T. Commands from the
            // execution manager therefore report false for a null parameter.
            if (_canExecute != null && parameter == null)
            {
                return false;
            }

            if (_canExecute != null)
            {
                return _canExecute((T)parameter);
            }

            return true;
        }

        public void Execute(object parameter)
        {
            // The parameter must be a T: a wrong type throws InvalidCastException, and null also
            // throws when T is a value type.
            _execute((T)parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChangedInternal?.Invoke(this, new EventArgs());
        }
    }
}
