/*
 * Checks that a label's text has the form of an email address whenever any property of the label
 * changes. The outcome is stored in the read-only IsValid property, and the text is coloured with
 * the LightTextColor resource when valid or red otherwise.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;
using Xamarin.Forms;

namespace Finetuner.Behaviors
{
    /// <summary>
    /// Email validator Behavior added to <see cref="Label"/> ui components.
    /// </summary>
    public class EmailValidator : Behavior<Label>
    {
        /// <summary>
        /// Matched with IgnoreCase, so upper-case letters also satisfy the lower-case character
        /// classes in this pattern.
        /// </summary>
        private const string emailRegex = "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";

        static readonly BindablePropertyKey IsValidPropertyKey =
            BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(EmailValidator), default(bool));

        public static readonly BindableProperty LabelToShowProperty =
            BindableProperty.Create(nameof(LabelToShow), typeof(Label), typeof(EmailValidator), null, BindingMode.OneWay);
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

        protected override void OnAttachedTo(Label bindable)
        {
            // PropertyChanged fires for every property of the label, not only Text, so the check
            // reruns on each such change.
            bindable.PropertyChanged += HandleTextChanged;
        }

        void HandleTextChanged(object sender, PropertyChangedEventArgs e)
        {
            string emailAddress = ((Label)sender)?.Text;
            // When the text is null, IsValid keeps its previous value and the colour below
            // reflects that old result. A match that runs longer than 250 ms throws
            // RegexMatchTimeoutException instead of returning.
            if ( emailAddress != null ) IsValid = Regex.IsMatch( emailAddress, emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            ((Label)sender).TextColor = IsValid ? (Color)Application.Current.Resources["LightTextColor"] : Color.Red;
        }

        protected override void OnDetachingFrom(Label bindable)
        {
            bindable.PropertyChanged -= HandleTextChanged;
        }
    }
}
