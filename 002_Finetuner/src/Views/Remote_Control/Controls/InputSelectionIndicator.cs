/*
 * Box view that shows whether the input it stands for is the active one, by switching between
 * "Selected" and "Unselected" visual states. Only a change of ActiveInputSelection triggers the
 * switch, so InputSelection must already hold its value when that change arrives.
 */
using Welsarex.Priririo.Finetuner.Core.Hardware.Processors.Common;
using Xamarin.Forms;

namespace Finetuner.Views.Remote_Control.Controls
{
	public class InputSelectionIndicator : BoxView
	{
		/// <summary>
		/// Input this indicator represents; it has no change callback, so changing it alone leaves
		/// the visual state as it was.
		/// </summary>
		public static readonly BindableProperty InputSelectionProperty = BindableProperty.Create(
			"InputSelection",
			typeof(ProcessorInputSelection),
			typeof(InputSelectionIndicator),
			ProcessorInputSelection.InputMic);

		public static readonly BindableProperty ActiveInputSelectionProperty = BindableProperty.Create(
			"ActiveInputSelection",
			typeof(ProcessorInputSelection),
			typeof(InputSelectionIndicator),
			ProcessorInputSelection.InputMic,
			propertyChanged: ActiveInputSelectionPropertyChanged);

		public ProcessorInputSelection InputSelection
		{
			get => (ProcessorInputSelection) GetValue(InputSelectionProperty);
			set => SetValue(InputSelectionProperty, value);
		}

		public ProcessorInputSelection ActiveInputSelection
		{
			get => (ProcessorInputSelection) GetValue(ActiveInputSelectionProperty);
			set => SetValue(ActiveInputSelectionProperty, value);
		}

		private static void ActiveInputSelectionPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (!(bindable is InputSelectionIndicator indicator))
				return;

			if (!(newValue is ProcessorInputSelection activeInputSelection))
				return;

			// For example, InputSelection InputMic with active InputMic goes to "Selected". The
			// switch only has an effect if a visual state with that name is defined for the
			// indicator.
			VisualStateManager.GoToState(indicator, indicator.InputSelection == activeInputSelection ? "Selected" : "Unselected");
		}
	}
}
