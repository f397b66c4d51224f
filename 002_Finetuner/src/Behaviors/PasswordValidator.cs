/*
 * Validates a password Entry as the user types. On attach, the behavior subscribes to the Entry's
 * TextChanged event. Each change sets the read-only IsValid property, colours the text black or
 * red, and sets the border colour from the DisabledImageColor app resource or to red. The behavior
 * also copies the Entry's BindingContext onto itself so its own properties can be bound.
 */
using Xamarin.Forms;

namespace Finetuner.Behaviors
{
	public class PasswordValidator : Behavior<Entry>
	{
		public static readonly int MinPasswordLength = 8;

		private static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(
			"IsValid",
			typeof(bool),
			typeof(PasswordValidator),
			false);

		public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

		public Label LabelToShow
		{
			get => (Label)GetValue(LabelToShowProperty);
			set => SetValue(LabelToShowProperty, value);
		}

		public static readonly BindableProperty LabelToShowProperty = BindableProperty.Create(
			"LabelToShow",
			typeof(Label),
			typeof(PasswordValidator));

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
			// Valid means at least MinPasswordLength characters: 7 characters gives invalid red
			// text and border, while 8 gives valid black text.
			IsValid = ((Entry)sender).Text.Length >= MinPasswordLength;
			((Entry)sender).TextColor = IsValid ? Color.Black : Color.Red;
			((Controls.ExtendedEntry)sender).BorderColor = IsValid ? (Color)Application.Current.Resources["DisabledImageColor"] : Color.Red;
		}

		protected override void OnDetachingFrom(Entry bindable)
		{
			bindable.TextChanged -= HandleTextChanged;
		}
	}
}
