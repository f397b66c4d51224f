/*
 * Builds in code the item template for the page's input-selection list, where each item becomes a
 * grid with a toggle button and two indicators layered over it. Each control binds to the item
 * itself for its own value, and to the binding context of RemoteControlPageReference for shared
 * view model state. Converters are looked up by key, first in the page's resources and then in the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Finetuner.Controls.Buttons;
using Finetuner.Views.Base;
using Finetuner.Views.Remote_Control.Controls;

namespace Finetuner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoteControlPage : BaseContentPage
    {
        private DataTemplate CreateInputSelectionTemplate()
        {
            // The factory runs each time the template creates content, so every item gets its own
            // grid and controls.
            return new DataTemplate(() =>
            {
                var grid = new Grid();

                var inputSelectionButton = new InputSelectionButton
                {
                    HeightRequest = 60d
                };
                // These paths start from RemoteControlPageReference because the item's own binding
                // context is the list item, not the page's view model.
                inputSelectionButton.SetBinding(InputSelectionButton.ActiveInputSelectionProperty,
                    new Binding("BindingContext.CombinedProcessorViewModel.InputSelection", source: RemoteControlPageReference));
                inputSelectionButton.SetBinding(ToggleButton.CommandProperty,
                    new Binding("BindingContext.CombinedProcessorViewModel.ChangeActiveProcessorInputSelectionCommand", source: RemoteControlPageReference));
                // The item itself is the command parameter, so the command receives the input that
                // was tapped.
                inputSelectionButton.SetBinding(ToggleButton.CommandParameterProperty, new Binding("."));
                inputSelectionButton.SetBinding(ToggleButton.TextProperty,
                    new Binding(".", converter: FindConverter("processorInputSelectionToString")));
                inputSelectionButton.SetBinding(Element.AutomationIdProperty,
                    new Binding(".", converter: FindConverter("inputSelectionToAutomationId")));
                grid.Children.Add(inputSelectionButton);

                var leftIndicator = new InputSelectionIndicator
                {
                    HorizontalOptions = LayoutOptions.Start
                };
                // Each indicator gets the item plus one processor's active selection: the left
                // indicator follows the left processor and the right one follows the right.
                leftIndicator.SetBinding(InputSelectionIndicator.InputSelectionProperty, new Binding("."));
                leftIndicator.SetBinding(InputSelectionIndicator.ActiveInputSelectionProperty,
                    new Binding("BindingContext.LeftProcessorViewModel.ProcessorInputSelection", source: RemoteControlPageReference));
                grid.Children.Add(leftIndicator);

                var rightIndicator = new InputSelectionIndicator
                {
                    HorizontalOptions = LayoutOptions.End
                };
                rightIndicator.SetBinding(InputSelectionIndicator.InputSelectionProperty, new Binding("."));
                rightIndicator.SetBinding(InputSelectionIndicator.ActiveInputSelectionProperty,
                    new Binding("BindingContext.RightProcessorViewModel.ProcessorInputSelection", source: RemoteControlPageReference));
                grid.Children.Add(rightIndicator);

                return grid;
            });
        }

        /// <summary>
        /// A page resource wins over an application resource with the same key. A missing key, or a
        /// value that is not an IValueConverter, returns null, and a binding with a null converter
        /// passes the value through unchanged.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as IValueConverter;
            }

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as IValueConverter;
            }

            return null;
        }
    }
}
