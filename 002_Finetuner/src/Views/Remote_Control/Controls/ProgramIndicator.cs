using Xamarin.Forms;

namespace Finetuner.Views.Remote_Control.Controls
{
	/// <summary>
	/// Program counterpart of InputSelectionIndicator: goes to the "Selected" state while
	/// ActiveProgram equals Program, else to "Unselected".
	/// </summary>
	public class ProgramIndicator : BoxView
	{
		public static readonly BindableProperty ProgramProperty = BindableProperty.Create(
			"Program",
			typeof(int),
			typeof(ProgramIndicator),
			0);

		public static readonly BindableProperty ActiveProgramProperty = BindableProperty.Create(
			"ActiveProgram",
			typeof(int),
			typeof(ProgramIndicator),
			0,
			propertyChanged: ActiveProgramPropertyChanged);

		public int Program
		{
			get => (int) GetValue(ProgramProperty);
			set => SetValue(ProgramProperty, value);
		}

		public int ActiveProgram
		{
			get => (int) GetValue(ActiveProgramProperty);
			set => SetValue(ActiveProgramProperty, value);
		}

		/// <summary>
		/// Only ActiveProgram has a change handler, so a change of Program alone doesn't update the
		/// state. GoToState finds nothing if no visual state has these names, and the look stays
		/// unchanged.
		/// </summary>
		private static void ActiveProgramPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (!(bindable is ProgramIndicator indicator) || !(newValue is int activeProgram))
				return;

			VisualStateManager.GoToState(indicator, indicator.Program == activeProgram ? "Selected" : "Unselected");
		}
	}
}
