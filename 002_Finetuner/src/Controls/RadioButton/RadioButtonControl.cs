using Finetuner.Controls.Checkbox;

namespace Finetuner.Controls.RadioButton
{
    /// <summary>
    /// A checkbox drawn as a radio button: a tap selects it (never unselects) and runs Command.
    /// </summary>
    public class RadioButtonControl : CheckboxControl
    {
        protected override string SelectedImage => "radioOn.png";

        protected override string UnselectedImage => "radioOff.png";

        protected override void OnTapped()
        {
            if (!IsClickable)
                return;
            IsSelected = true;
            if (Command?.CanExecute(CommandParameter) == true)
                Command.Execute(CommandParameter);
        }
    }
}
