using Finetuner.Controls.Checkbox;

namespace Finetuner.Controls.Switches
{
    /// <summary>
    /// A checkbox drawn as an on/off switch.
    /// </summary>
    public class SwitchControl : CheckboxControl
    {
        protected override string SelectedImage => "switchOn.png";

        protected override string UnselectedImage => "switchOff.png";
    }
}
