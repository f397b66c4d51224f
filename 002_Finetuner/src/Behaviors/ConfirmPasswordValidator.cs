/*
 * Validates a confirmation password field as the user types. The attached entry is valid when its
 * text has at least MinPasswordLength characters and equals the text of EntryToCompare. The result
 * goes to the read-only IsValid property and is shown by recolouring the entry's text and border,
 * which requires the entry to be an ExtendedEntry.
 */
using Xamarin.Forms;

namespace Finetuner.Behaviors
{
    public class ConfirmPasswordValidator : Behavior<Xamarin.Forms.Entry>
    {
        public static readonly int MinPasswordLength = 8;

        /// <summary>
        /// The key stays private so only this behavior can set IsValid, while bindings read the
        /// public IsValidProperty.
        /// </summary>
        static readonly BindablePropertyKey IsValidPropertyKey =
            BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(ConfirmPasswordValidator), default(bool));

        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        public static readonly BindableProperty EntryToCompareProperty =
            BindableProperty.Create("EntryToCompare", typeof(Xamarin.Forms.Entry), typeof(ConfirmPasswordValidator), null, BindingMode.OneWay);

        public Xamarin.Forms.Entry EntryToCompare
        {
            get { return (Xamarin.Forms.Entry)GetValue(EntryToCompareProperty); }
            set { SetValue(EntryToCompareProperty, value); }
        }
        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidPropertyKey, value); }
        }

        protected override void OnAttachedTo(Xamarin.Forms.Entry bindable)
        {
            bindable.TextChanged += HandleTextChanged;
            // Copies the entry's binding context onto the behavior, so bindings declared on the
            // behavior resolve against the same context as the entry.
            bindable.BindingContextChanged += (sender, _) => BindingContext = ((BindableObject)sender).BindingContext;
        }

        void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only this entry's changes run the check, so editing EntryToCompare afterwards leaves
            // IsValid unchanged. The comparison is case-sensitive, so "Secret12" against
            // "secret12" is invalid.
            IsValid = ((Xamarin.Forms.Entry)sender).Text.Length >= MinPasswordLength && string.Equals(EntryToCompare.Text, e.NewTextValue);
            ((Xamarin.Forms.Entry)sender).TextColor = IsValid ? Color.Black : Color.Red;
            ((Controls.ExtendedEntry)sender).BorderColor = IsValid ? (Color)Application.Current.Resources["DisabledImageColor"] : Color.Red;
        }

        protected override void OnDetachingFrom(Xamarin.Forms.Entry bindable)
        {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
