/*
 * Builds the item template for the right processor's input choices. Each item becomes a 60-unit
 * button whose active state, shown selection and command come from
 * BindingContext.RightProcessorViewModel on the page, while its parameter, text and automation id
 * come from the item itself. FindStaticResource looks converters up by key, first on the page and
 * its parents, then in application resources.
 */
using Finetuner.Controls;
using Finetuner.Controls.Buttons;
using Finetuner.Helpers;
using Finetuner.Resource;
using Finetuner.Views.Base;
using Finetuner.Views.Remote_Control.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views
{	
	public partial class RemoteControlPage : BaseContentPage
	{
		private DataTemplate CreateRightInputSelectionTemplate()
		{
			return new DataTemplate(() =>
			{
				// The named page is the binding source, so view-model paths resolve against the
				// page's BindingContext rather than the item.
				var pageReference = FindByName("RemoteControlPageReference");

				var inputSelectionButton = new InputSelectionButton
				{
					HeightRequest = 60d
				};

				inputSelectionButton.SetBinding(
					ToggleButton.IsActiveProperty,
					new Binding(
						"BindingContext.RightProcessorViewModel.ConnectionState",
						converter: (IValueConverter)FindStaticResource("connectionStateToBool"),
						source: pageReference));

				inputSelectionButton.SetBinding(
					InputSelectionButton.ActiveInputSelectionProperty,
					new Binding(
						"BindingContext.RightProcessorViewModel.ProcessorInputSelection",
						source: pageReference));

				inputSelectionButton.SetBinding(
					ToggleButton.CommandProperty,
					new Binding(
						"BindingContext.RightProcessorViewModel.ChangeActiveProcessorInputSelectionCommand",
						source: pageReference));

				// "." passes the item itself, so the command receives the selection this button
				// stands for.
				inputSelectionButton.SetBinding(ToggleButton.CommandParameterProperty, new Binding("."));

				inputSelectionButton.SetBinding(
					ToggleButton.TextProperty,
					new Binding(
						".",
						converter: (IValueConverter)FindStaticResource("processorInputSelectionToString")));

				inputSelectionButton.SetBinding(
					AutomationIdProperty,
					new Binding(
						".",
						converter: (IValueConverter)FindStaticResource("rightInputSelectionToAutomationId")));

				return inputSelectionButton;
			});
		}

		/// <summary>
		/// The nearest match wins. If no level holds the key, the result is null, and the casts
		/// above then pass a null converter.
		/// </summary>
		private object FindStaticResource(string key)
		{
			Element element = this;
			while (element != null)
			{
				if (element is VisualElement visualElement
					&& visualElement.Resources != null
					&& visualElement.Resources.TryGetValue(key, out var value))
				{
					return value;
				}
				element = element.Parent;
			}

			if (Application.Current?.Resources != null
				&& Application.Current.Resources.TryGetValue(key, out var applicationValue))
			{
				return applicationValue;
			}

			return null;
		}
	}
}
