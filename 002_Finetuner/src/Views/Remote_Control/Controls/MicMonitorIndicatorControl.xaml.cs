/*
 * Content view, laid out in its paired XAML, that is visible while either the left or the right
 * mic monitor mode flag is true. Each flag's change callback calls ReloadControl, which recomputes
 * IsVisible from both flags together. Turning one side off therefore hides the view only when the
 * other side is off too.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Views.Remote_Control.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MicMonitorIndicatorControl : ContentView
	{
		public static readonly BindableProperty IsLeftMicMonitorModeActiveProperty = BindableProperty.Create(
			"IsLeftMicMonitorModeActive",
			typeof(bool),
			typeof(MicMonitorIndicatorControl),
			false,
			BindingMode.OneWay,
			propertyChanged: OnIsLeftMicMonitorModeActivePropertyChanged);

		public static readonly BindableProperty IsRightMicMonitorModeActiveProperty = BindableProperty.Create(
			"IsRightMicMonitorModeActive",
			typeof(bool),
			typeof(MicMonitorIndicatorControl),
			false,
			BindingMode.OneWay,
			propertyChanged: OnIsRightMicMonitorModeActivePropertyChanged);

		/// <summary>
		/// The bindable is cast directly to this control and then refreshed from both flags.
		/// </summary>
		private static void OnIsLeftMicMonitorModeActivePropertyChanged(BindableObject bindable, object oldValue,
			object newValue)
		{
			var micMonitorIndicatorControl = (MicMonitorIndicatorControl) bindable;
			micMonitorIndicatorControl.ReloadControl();
		}

		public bool IsLeftMicMonitorModeActive
		{
			get => (bool) GetValue(IsLeftMicMonitorModeActiveProperty);
			set => SetValue(IsLeftMicMonitorModeActiveProperty, value);
		}

		private static void OnIsRightMicMonitorModeActivePropertyChanged(BindableObject bindable, object oldValue,
			object newValue)
		{
			var micMonitorIndicatorControl = (MicMonitorIndicatorControl) bindable;
			micMonitorIndicatorControl.ReloadControl();
		}

		public bool IsRightMicMonitorModeActive
		{
			get => (bool) GetValue(IsRightMicMonitorModeActiveProperty);
			set => SetValue(IsRightMicMonitorModeActiveProperty, value);
		}

		private void ReloadControl()
		{
			// For example, left true and right false shows the view, and both false hides it.
			// Callbacks fire only on value changes and both defaults are false, so IsVisible keeps
			// its initial value until a flag first changes.
			IsVisible = IsLeftMicMonitorModeActive || IsRightMicMonitorModeActive;
		}


		public MicMonitorIndicatorControl()
		{
			// Builds the content declared in the paired XAML. ReloadControl is not called here, so
			// visibility is not derived from the flags at construction.
			InitializeComponent();
		}
	}
}
