/*
 * Builds the item template for the left processor's program list, making one fixed-height
 * ProgramButton per program item. Per-item values such as Number and Name bind to the item itself,
 * while connection state, active program and command bind through RemoteControlPageReference to
 * the page's left processor view model.
 */
using Finetuner.Controls.Buttons;
using Finetuner.Views.Base;
using Finetuner.Views.Remote_Control.Controls;
using Xamarin.Forms;

namespace Finetuner.Views
{
    public partial class RemoteControlPage : BaseContentPage
    {
        // Template for the program buttons of the left processor
        private DataTemplate LeftProgramButtonTemplate()
        {
            // The factory runs each time the template is applied, so every program item gets its
            // own button.
            return new DataTemplate(() =>
            {
                var button = new ProgramButton
                {
                    HeightRequest = 60
                };

                #region Bindings
                // The explicit page source is needed because the button's own binding context is
                // the program item, not the page view model.
                button.SetBinding(ToggleButton.IsActiveProperty, new Binding(
                    "BindingContext.LeftProcessorViewModel.ConnectionState",
                    converter: (IValueConverter)Application.Current.Resources["connectionStateToBool"],
                    source: RemoteControlPageReference));

                button.SetBinding(ProgramButton.ActiveProgramProperty, new Binding(
                    "BindingContext.LeftProcessorViewModel.Program",
                    source: RemoteControlPageReference));

                button.SetBinding(ToggleButton.CommandProperty, new Binding(
                    "BindingContext.LeftProcessorViewModel.ChangeActiveProgramCommand",
                    source: RemoteControlPageReference));

                // Pressing the button passes this item's Number to ChangeActiveProgramCommand.
                button.SetBinding(ToggleButton.CommandParameterProperty, new Binding("Number"));

                button.SetBinding(ToggleButton.TextProperty, new Binding("Name"));
                #endregion

                #region Automation ids
                // Derives the AutomationId from the item's Number through a converter taken from
                // the application resources.
                button.SetBinding(Element.AutomationIdProperty, new Binding(
                    "Number",
                    converter: (IValueConverter)Application.Current.Resources["leftProgramNumberToAutomationId"]));
                #endregion

                return button;
            });
        }
    }
}
