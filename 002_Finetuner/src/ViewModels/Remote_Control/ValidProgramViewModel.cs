/*
 * Extends ProgramViewModel with an IsValid flag that starts true and is stored through the base
 * SetField.
 */
using Welsarex.Priririo.Finetuner.Core.RemoteControl.Contracts;

namespace Finetuner.ViewModels.Remote_Control
{
    public class ValidProgramViewModel : ProgramViewModel
    {
        private bool isValid = true;

        public bool IsValid
        {
            get => isValid;
            set => SetField(ref isValid, value);
        }
    }
}
