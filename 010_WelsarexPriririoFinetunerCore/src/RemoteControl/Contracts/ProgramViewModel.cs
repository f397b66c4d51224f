/*
 * Bindable program entry whose Number and Name setters raise a change notification only when the
 * value actually changes.
 */
using System;
using Welsarex.Core.Data;

namespace Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts
{
    public class ProgramViewModel : BaseModel
    {
        private int _number;
        private string _name;

        public int Number
        {
            get => _number;
            set
            {
                if (_number == value)
                {
                    return;
                }

                _number = value;
                OnPropertyChanged(nameof(Number));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                // Ordinal comparison counts a change of case as a change, and it handles null on
                // either side without throwing.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
    }
}
