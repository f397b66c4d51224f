/*
 * Builds the visual for one program entry as a grid that layers a toggle button under two
 * indicators. Per-item values such as Number and Name bind to the item's own binding context. The
 * active programs and the change command bind to the page's binding context, reached through an
 * element registered under a fixed name. That element and a converter resource are both found by
 * walking parentValues, and either lookup yields null when parentValues is null or nothing
 * matches.
 */
using Finetuner.Views.Base;
using Xamarin.Forms;
using Finetuner.Helpers;
using Finetuner.Controls;
using Finetuner.Controls.Buttons;
using Finetuner.Extensions;
using Rg.Plugins.Popup.Events;
using Finetuner.Resource;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Finetuner.Views.Remote_Control.Controls;
using Arendi.BleLibrary;

namespace Finetuner.Views
{
    public partial class RemoteControlPage : BaseContentPage
    {
        private sealed partial class ProgramItemTemplate
        {
            /// <summary>
            /// Every page-level binding below depends on an element registered under this name in a
            /// reachable name scope.
            /// </summary>
            private const string PageReferenceName = "RemoteControlPageReference";

            internal object LoadDataTemplate()
            {
                var grid = new Grid();

                var programButton = new ProgramButton
                {
                    HeightRequest = 60d
                };
                // The path is resolved against the found page element, so the combined processor's
                // program comes from the page's view model rather than from the item.
                programButton.SetBinding(ProgramButton.ActiveProgramProperty,
                    new Binding("BindingContext.CombinedProcessorViewModel.Program", source: FindByName(PageReferenceName)));
                programButton.SetBinding(ToggleButton.CommandProperty,
                    new Binding("BindingContext.CombinedProcessorViewModel.ChangeActiveProgramCommand", source: FindByName(PageReferenceName)));
                // Passing the item's Number means that running the command hands it this entry's
                // program number.
                programButton.SetBinding(ToggleButton.CommandParameterProperty, new Binding("Number"));
                programButton.SetBinding(ToggleButton.TextProperty, new Binding("Name"));
                // If the converter resource is missing, the as-cast yields null and the binding
                // applies Number without conversion.
                programButton.SetBinding(Element.AutomationIdProperty,
                    new Binding("Number", converter: FindResource("programNumberToAutomationId") as IValueConverter));
                grid.Children.Add(programButton);

                // Sits at the grid's start and compares this entry's Number with the left
                // processor's active program.
                var leftIndicator = new ProgramIndicator
                {
                    HorizontalOptions = LayoutOptions.Start
                };
                leftIndicator.SetBinding(ProgramIndicator.ProgramProperty, new Binding("Number"));
                leftIndicator.SetBinding(ProgramIndicator.ActiveProgramProperty,
                    new Binding("BindingContext.LeftProcessorViewModel.Program", source: FindByName(PageReferenceName)));
                grid.Children.Add(leftIndicator);

                // Mirrors the left indicator at the grid's end, using the right processor's active
                // program.
                var rightIndicator = new ProgramIndicator
                {
                    HorizontalOptions = LayoutOptions.End
                };
                rightIndicator.SetBinding(ProgramIndicator.ProgramProperty, new Binding("Number"));
                rightIndicator.SetBinding(ProgramIndicator.ActiveProgramProperty,
                    new Binding("BindingContext.RightProcessorViewModel.Program", source: FindByName(PageReferenceName)));
                grid.Children.Add(rightIndicator);

                return grid;
            }

            private object FindByName(string name)
            {
                if (parentValues == null)
                    return null;

                // The first name scope in parentValues order that holds the name wins; entries
                // that are not bindable or have no name scope are skipped.
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        var found = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }

                return null;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    // Element resources are searched in parentValues order before application
                    // resources, so a matching local entry shadows an application-wide one.
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                var applicationResources = Application.Current?.Resources;
                if (applicationResources != null && applicationResources.TryGetValue(key, out var applicationValue))
                    return applicationValue;

                return null;
            }
        }
    }
}
