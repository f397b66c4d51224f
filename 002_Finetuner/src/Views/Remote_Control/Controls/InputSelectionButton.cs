/*
 * Toggle button that marks itself selected when the bound active input equals the input held in
 * its CommandParameter. Only changes to ActiveInputSelection trigger the comparison, so
 * CommandParameter has to be set first; setting it later does not re-evaluate IsSelected.
 */
using Finetuner.Controls.Buttons;
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xamarin.Forms;

namespace Finetuner.Views.Remote_Control.Controls
{
	public class InputSelectionButton : ToggleButton
	{
		public static readonly BindableProperty ActiveInputSelectionProperty = BindableProperty.Create(
			"ActiveInputSelection",
			typeof(ProcessorInputSelection),
			typeof(InputSelectionButton),
			ProcessorInputSelection.InputMic,
			BindingMode.OneWay,
			propertyChanged: ActiveInputSelectionPropertyChanged);

		public ProcessorInputSelection ActiveInputSelection
		{
			get => (ProcessorInputSelection) GetValue(ActiveInputSelectionProperty);
			set => SetValue(ActiveInputSelectionProperty, value);
		}

		/// <summary>
		/// Runs only when the value actually changes, so a bound value equal to the default
		/// InputMic never sets IsSelected by itself.
		/// </summary>
		private static void ActiveInputSelectionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (!(bindable is InputSelectionButton inputSelectionButton))
				return;

			if (!(newValue is ProcessorInputSelection activeInputSelection))
				return;

			if (!(inputSelectionButton.CommandParameter is ProcessorInputSelection buttonsInputSelection))
				return;

			inputSelectionButton.IsSelected = activeInputSelection == buttonsInputSelection;
		}
	}
}
