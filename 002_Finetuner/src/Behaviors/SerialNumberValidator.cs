/*
 * Checks a serial number Entry on every text change. IsValid becomes true once the text reaches
 * five characters. The text colour switches between the ContentColor resource and red. The
 * LabelToShow label is shown only while the text is non-empty and invalid. Attaching also copies
 * the Entry's BindingContext onto the behavior so its properties can be bound.
 */
using Finetuner.Controls;
using Xamarin.Forms;

namespace Finetuner.Behaviors
{
	public class SerialNumberValidator : Behavior<Entry>
	{
		const int length = 5;

		private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(
			"IsValid",
			typeof(bool),
			typeof(SerialNumberValidator),
			false);

		public static readonly BindableProperty LabelToShowProperty = BindableProperty.Create(
			"LabelToShow",
			typeof(Label),
			typeof(SerialNumberValidator));

		public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

		public Label LabelToShow
		{
			get => (Label)GetValue(LabelToShowProperty);
			set => SetValue(LabelToShowProperty, value);
		}

		public bool IsValid
		{
			get => (bool)GetValue(IsValidProperty);
			private set => SetValue(IsValidPropertyKey, value);
		}

		protected override void OnAttachedTo(Entry bindable)
		{
			bindable.TextChanged += HandleTextChanged;
			bindable.BindingContextChanged += (sender, args) => BindingContext = ((BindableObject)sender).BindingContext;
		}

		void HandleTextChanged(object sender, TextChangedEventArgs e)
		{
			IsValid = ((Entry)sender).Text.Length >= length;
			((Entry)sender).TextColor = IsValid ? (Color)Application.Current.Resources["ContentColor"] : Color.Red;
			// Empty text hides the label, so an untouched field shows no error; "123" shows it and
			// "12345" hides it.
			LabelToShow.IsVisible = (e.NewTextValue.Length > 0 && !IsValid);
		}

		protected override void OnDetachingFrom(Entry bindable)
		{
			bindable.TextChanged -= HandleTextChanged;
		}
	}
}
