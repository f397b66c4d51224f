using Finetuner.Controls.Buttons;
using Xamarin.Forms;

namespace Finetuner.Views.Remote_Control.Controls
{
	/// <summary>
	/// Program counterpart of InputSelectionButton: selected while the active program equals the
	/// program number given as CommandParameter.
	/// </summary>
	public class ProgramButton : ToggleButton
	{
		public static readonly BindableProperty ActiveProgramProperty = BindableProperty.Create(
			"ActiveProgram",
			typeof(int),
			typeof(ProgramButton),
			0,
			BindingMode.OneWay,
			propertyChanged: ActiveProgramPropertyChanged);

		public int ActiveProgram
		{
			get => (int) GetValue(ActiveProgramProperty);
			set => SetValue(ActiveProgramProperty, value);
		}

		/// <summary>
		/// Selection is recomputed only when ActiveProgram changes. A later change of
		/// CommandParameter leaves IsSelected as it was, and so does a CommandParameter that isn't
		/// an int.
		/// </summary>
		private static void ActiveProgramPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (!(bindable is ProgramButton programButton) || !(newValue is int activeProgram))
				return;

			if (!(programButton.CommandParameter is int buttonsProgram))
				return;

			programButton.IsSelected = activeProgram == buttonsProgram;
		}
	}
}
