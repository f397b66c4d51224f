/*
 * Builds the item template for the right processor's program list: each generated ProgramButton
 * binds its active state, active program and command to the page's right processor view model,
 * while its label, command parameter and automation id come from the list item it shows.
 */
using Finetuner.Controls.Buttons;
using Finetuner.Views.Base;
using Finetuner.Views.Remote_Control.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{
    public partial class RemoteControlPage : BaseContentPage
    {
        private DataTemplate CreateRightProgramButtonTemplate()
        {
            return new DataTemplate(() =>
            {
                // Looked up inside the factory, so it runs for every created button; bindings
                // using it as source read the page's BindingContext instead of the list item.
                var pageReference = FindByName("RemoteControlPageReference");

                var programButton = new ProgramButton { HeightRequest = 60d };

                programButton.SetBinding(ToggleButton.IsActiveProperty,
                    new Binding("BindingContext.RightProcessorViewModel.ConnectionState",
                        converter: FindConverter("connectionStateToBool"),
                        source: pageReference));
                programButton.SetBinding(ProgramButton.ActiveProgramProperty,
                    new Binding("BindingContext.RightProcessorViewModel.Program",
                        source: pageReference));
                programButton.SetBinding(ToggleButton.CommandProperty,
                    new Binding("BindingContext.RightProcessorViewModel.ChangeActiveProgramCommand",
                        source: pageReference));
                // The item's Number is passed to ChangeActiveProgramCommand, telling it which
                // program was tapped.
                programButton.SetBinding(ToggleButton.CommandParameterProperty, new Binding("Number"));
                programButton.SetBinding(ToggleButton.TextProperty, new Binding("Name"));
                programButton.SetBinding(Element.AutomationIdProperty,
                    new Binding("Number", converter: FindConverter("rightProgramNumberToAutomationId")));

                return programButton;
            });
        }
    }
}
