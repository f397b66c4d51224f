/*
 * Wraps a spinner and a progress bar and forwards its bindable properties to them. IsBusy shows,
 * enables and starts the whole control together. HideProgress hides only the progress bar, and
 * Progress and AnimationDuration go straight to progressBarControl. Each value is forwarded in a
 * property-changed handler, so it takes effect only when the value changes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Finetuner.Controls.Loaders
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SpinnerProgressBarControl : ContentView
	{
		public static readonly BindableProperty IsBusyProperty =
			BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SpinnerProgressBarControl), default(bool), BindingMode.TwoWay, propertyChanged: OnIsBusyPropertyChanged);

		public bool IsBusy
		{
			get { return (bool)GetValue(IsBusyProperty); }
			set { SetValue(IsBusyProperty, value); }
		}

		/// <summary>
		/// One flag drives three states: false hides and disables the control and sets the
		/// spinner's IsBusy to false, and true reverses all three.
		/// </summary>
		static void OnIsBusyPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			SpinnerProgressBarControl source = (SpinnerProgressBarControl)bindable;
			bool status = (bool)newvalue;

			source.IsEnabled = status;
			source.IsVisible = status;
			source.spinner.IsBusy = status;
		}

		public static readonly BindableProperty HideProgressProperty =
			BindableProperty.Create(nameof(HideProgress), typeof(bool), typeof(SpinnerProgressBarControl), default(bool), BindingMode.TwoWay, propertyChanged: OnHideProgressPropertyChanged);

		public bool HideProgress
		{
			get { return (bool)GetValue(HideProgressProperty); }
			set { SetValue(HideProgressProperty, value); }
		}

		static void OnHideProgressPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			SpinnerProgressBarControl source = (SpinnerProgressBarControl)bindable;
			bool status = (bool)newvalue;

			source.progressBarControl.IsVisible = !status;
		}

		public static readonly BindableProperty ProgressProperty =
			BindableProperty.Create(nameof(Progress), typeof(double), typeof(SpinnerProgressBarControl), default(double), BindingMode.TwoWay, propertyChanged: OnProgressPropertyChanged);

		public double Progress
		{
			get { return (double)GetValue(ProgressProperty); }
			set { SetValue(ProgressProperty, value); }
		}

		private static void OnProgressPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var source = (SpinnerProgressBarControl)bindable;

			// The value is passed on unchanged, with no clamping here.
			source.progressBarControl.Progress = (double)newValue;
		}

		/// <summary>
		/// The 800 default is not forwarded, because the handler runs only when the value changes,
		/// so progressBarControl keeps its own setting until AnimationDuration is first assigned a
		/// different value.
		/// </summary>
		public static readonly BindableProperty AnimationDurationProperty =
			BindableProperty.Create(nameof(AnimationDuration), typeof(int), typeof(SpinnerProgressBarControl), 800, BindingMode.TwoWay, propertyChanged: OnAnimationDurationPropertyChanged);

		public int AnimationDuration
		{
			get { return (int)GetValue(AnimationDurationProperty); }
			set { SetValue(AnimationDurationProperty, value); }
		}

		private static void OnAnimationDurationPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var source = (SpinnerProgressBarControl)bindable;

			source.progressBarControl.AnimationDuration = (int)newValue;
		}

		public SpinnerProgressBarControl()
		{
			InitializeComponent();
		}
	}
}
