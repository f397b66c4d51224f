/*
 * Builds the item template for the left processor's input-selection buttons. Each button takes its
 * state, current selection and command from the page's left processor view model. The item itself
 * is the command parameter and, through converters, the label and automation id. Converters are
 * looked up in page resources first, then application resources.
 */
using Finetuner.Controls.Buttons;
using Finetuner.Extensions;
using Finetuner.Views.Base;
using Finetuner.Views.Remote_Control.Controls;
using Xamarin.Forms;

namespace Finetuner.Views
{
	public partial class RemoteControlPage : BaseContentPage
	{
		private DataTemplate CreateLeftInputSelectionTemplate()
		{
			return new DataTemplate(() =>
			{
				var button = new InputSelectionButton
				{
					HeightRequest = 60d
				};

				// Source is the page, so these paths resolve against the page's binding context
				// rather than the item's.
				button.SetBinding(ToggleButton.IsActiveProperty,
					new Binding("BindingContext.LeftProcessorViewModel.ConnectionState",
						converter: (IValueConverter)GetStaticResource("connectionStateToBool"),
						source: this));
				button.SetBinding(InputSelectionButton.ActiveInputSelectionProperty,
					new Binding("BindingContext.LeftProcessorViewModel.ProcessorInputSelection", source: this));
				button.SetBinding(ToggleButton.CommandProperty,
					new Binding("BindingContext.LeftProcessorViewModel.ChangeActiveProcessorInputSelectionCommand", source: this));
				// "." binds the template item itself, the selection the command will apply.
				button.SetBinding(ToggleButton.CommandParameterProperty, new Binding("."));
				button.SetBinding(ToggleButton.TextProperty,
					new Binding(".", converter: (IValueConverter)GetStaticResource("processorInputSelectionToString")));
				button.SetBinding(Element.AutomationIdProperty,
					new Binding(".", converter: (IValueConverter)GetStaticResource("leftInputSelectionToAutomationId")));

				return button;
			});
		}

		private object GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			// Falls back to application-wide resources when the page lacks the key.
			return Application.Current.Resources[key];
		}
	}
}
